/*
 * One page of user results: the users, parallel friend-type values and page counters.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetUsersResponse 
{
    public int totalPages = 0;
    public List<UserModel> userList = new List<UserModel>();
    public List<int> friendTypeData = new List<int>();
    public int currentPage = 1;
}
