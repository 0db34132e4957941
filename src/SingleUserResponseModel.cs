/*
 * Response wrapper holding a single user record in its userObject field.
 */
using UnityEngine;

public class SingleUserResponseModel
{
    public UserModel userObject;
}
