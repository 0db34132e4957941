/*
 * Abstract receiver of request outcomes: a typed success callback and an error message.
 */
using UnityEngine;

[System.Serializable]
public abstract class  BaseManager {

	public abstract void RequestCompleted<T> (T responseObject);

	public abstract void ShowAlertAction( string message );
}
