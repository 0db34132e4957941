/*
 * Declares UserType, how another user relates to the current one, and an empty int-to-UserType
 * map, plus ProductData, a serializable product id with per-store SKUs and Unity IAP type.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserConstants {
	public enum UserType
	{	
		Friends,
		FriendRequest,
		RequestSent,
		NonFriend,
		CurrentUser,
		Unkown,
		
	}
	public static Dictionary<int,UserType> enumMap = new Dictionary<int, UserType> ();
}

[System.Serializable]
public class ProductData
{
	public string id;
	public string appStoreSKU;
	public string googlePlaySKU;
	public UnityEngine.Purchasing.ProductType productType;
}
