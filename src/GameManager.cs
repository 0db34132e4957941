/*
 * A lazily created single instance fetches a game by challenge id through a GameSparks log-event
 * request. It turns the "GameData" script data into a Game with Json.NET and passes it to
 * listeners of a static event. On an error response it shows a popup, and pressing its button
 * returns the player to the games screen. Two static reflection helpers convert objects to
 * GSRequestData and back. They store the runtime type name under "type" so the reverse step can
 * recreate the object, and they recurse into nested classes and into lists or arrays of objects.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GameManager
{
	public delegate void GameRecieved(Game receivedGame);
	/// <summary>
	/// The event is static, so listeners subscribe on the class, not on the instance returned by
	/// GetGameManager.
	/// </summary>
	public static event GameRecieved OnGameRecieved;

	static GameManager m_gameManager = null;

	GameManager()
	{
	}

	public static GameManager GetGameManager()
	{
		// The instance is built on the first call and reused on every later call.
		if(m_gameManager == null)
		{
			m_gameManager = new GameManager();
		}
		return m_gameManager;
	}

	///<summary>
	///Gets the Game Data Using the Give Challenge Id.
	///If Succesfull trigger OnGameRecieved with the Resulting Game Object.
	///</summary>
	public void GetGameDataByChallengeId(string challengeId)
	{
		new LogEventRequest_GetGameByChallengeId().Set_challengeId(challengeId).
		Send((response) =>
		{
			if (!(response.HasErrors))
			{
				// If the "GameData" key is missing, or it deserializes to null, nothing is raised
				// and listeners never hear back.
				if(response.ScriptData.ContainsKey("GameData"))
				{
					Game gameData = JsonConvert.DeserializeObject<Game>(response.ScriptData.GetGSData("GameData").JSON);
					if (gameData != null)
					{
						// Raising an event that has no subscribers would throw a
						// NullReferenceException, so it is checked first.
						if (OnGameRecieved != null) // My Listeners are registered to me for updates
						{
							OnGameRecieved(gameData);
						}
					}
				}
			}
			else
			{
				// Both branches attach the same handler and differ only in the message shown.
				if(response.Errors.GetString("error") == "timeout")
				{
					PopupManager.Instance.pressedButton += InternetDownSendToMainMenu;
					PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
				}
				else
				{
					PopupManager.Instance.pressedButton += InternetDownSendToMainMenu;
					PopupManager.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
				}

			}
		});
	}

	void InternetDownSendToMainMenu(bool buttonValue)
	{
		// The handler detaches itself first, so it runs once for each popup it was attached for.
		PopupManager.Instance.pressedButton -= InternetDownSendToMainMenu;
		ScreenTransitionManager.CurrentScreen = ScreenPrefabNames.GamesScreen;
		// CurrentScreen is set before the scene load, so it is already in place when the new scene
		// starts.
		UnityEngine.SceneManagement.SceneManager.LoadScene((int)GameScreen.Tabbar);
	}

	public static GSRequestData ObjectToGSData(object obj)
	{
		GSRequestData gsData = new GSRequestData();

		gsData.AddString("type", obj.GetType().ToString()); //Add Class Name So that we can recreate it.

		// GetFields() returns only public fields, so properties are never sent. Fields that are
		// null or marked NonSerialized get no key at all.
		foreach (var prop in obj.GetType().GetFields())
		{


			if (prop.IsNotSerialized || prop.GetValue(obj) == null)
				continue;
			if (prop.FieldType == typeof(string))
			{
				gsData.AddString(prop.Name, prop.GetValue(obj).ToString() );
			}
			else if (prop.FieldType == typeof(bool))
			{
				gsData.AddBoolean(prop.Name, bool.Parse(prop.GetValue(obj).ToString()));
			}
			else if ( prop.FieldType == typeof(int) )
			{
				gsData.AddNumber(prop.Name, Convert.ToInt32(prop.GetValue(obj)));
			}
			else if (prop.FieldType == typeof(float) ||  prop.GetValue(obj).GetType() == typeof(double))
			{
				gsData.AddNumber(prop.Name, double.Parse(prop.GetValue(obj).ToString()));
			}
			else if (prop.FieldType == typeof(List<string>) || prop.GetValue(obj).GetType() == typeof(string[])) //Strig List Givess Back as String Aoorat
			{
				// String arrays are copied into a new List, because only a list can be added.
				gsData.AddStringList(prop.Name, (prop.FieldType == typeof(List<string>)) ? prop.GetValue(obj) as List<string> : new List<string>(prop.GetValue(obj) as string[]));
			}
			else if (prop.FieldType == typeof(List<int>) || prop.GetValue(obj).GetType() == typeof(int[]))
			{
				gsData.AddNumberList(prop.Name, (prop.FieldType == typeof(List<int>)) ? prop.GetValue(obj) as List<int> : new List<int>(prop.GetValue(obj) as int[]));
			}
			else if (prop.FieldType == typeof(List<float>) || prop.GetValue(obj).GetType() == typeof(float[]))
			{
				gsData.AddNumberList(prop.Name, (prop.FieldType == typeof(List<float>)) ? prop.GetValue(obj) as List<float> : new List<float>(prop.GetValue(obj) as float[]));
			}
			else if (prop.FieldType == typeof(DateTime))
			{
				gsData.AddDate(prop.Name, (DateTime)(prop.GetValue(obj)));
			}
			//For converting Complex Classes which has some predefine data type in itsef.
			else if (prop.FieldType.IsClass && !prop.FieldType.IsGenericType && !prop.FieldType.IsArray)
			{
				
				gsData.AddObject(prop.Name, ObjectToGSData(prop.GetValue(obj)));
			}
			else if (prop.FieldType.IsGenericType && prop.FieldType.GetGenericTypeDefinition() == typeof(List<>) && !prop.FieldType.IsArray || prop.FieldType.IsArray)
			{
				List<GSData> objResult = new List<GSData>();
				foreach(object s in prop.GetValue(obj) as IList) {
					objResult.Add(ObjectToGSData(s));
				}
				gsData.AddObjectList(prop.Name, objResult);
			}

		}

		return gsData;
	}

	public static object GSDataToObject(GSData gsData)
	{
		// Every type is assignable to object, so the public entry accepts any stored type.
		return GSDataToObject(gsData, typeof(object));
	}

	private static object GSDataToObject(GSData gsData, Type expectedType)
	{
		if (gsData.GetString("type") == null)
		{
			Debug.LogError("Missing type Data Cannot Deserialize");
			return null;
		}
		// The name comes from Type.ToString and is not assembly-qualified, so Type.GetType
		// resolves it only from the calling assembly or mscorlib.
		Type objectType = Type.GetType(gsData.GetString("type"));
		// For nested fields, expectedType is the field's declared type, so a stored type that does
		// not fit is rejected with null.
		if (objectType == null || !expectedType.IsAssignableFrom(objectType))
		{
			Debug.LogError("Unexpected type Data Cannot Deserialize");
			return null;
		}
		// The type needs a public parameterless constructor.
		object result = Activator.CreateInstance(objectType);


		foreach (var field in objectType.GetFields())
		{
			if (field.IsNotSerialized)
				continue;
			if (field.FieldType == typeof(string))
			{
				field.SetValue(result, gsData.GetString(field.Name));
			}
			else if (field.FieldType == typeof(int))
			{
				// The value is read through .Value, so a missing int or float key throws instead
				// of leaving a default.
				field.SetValue(result, (int)(gsData.GetNumber(field.Name).Value));
			}
			else if (field.FieldType == typeof(float))
			{
				field.SetValue(result, gsData.GetFloat(field.Name).Value);
			}
			else if (field.FieldType == typeof(bool))
			{
				field.SetValue(result, gsData.GetBoolean(field.Name));
			}
			else if (field.FieldType == typeof(DateTime))
			{
				field.SetValue(result, gsData.GetDate(field.Name));
			}
			else if (field.FieldType == typeof(List<string>) || field.FieldType == typeof(string[]))
			{
				// Arrays are rebuilt with ToArray. ?. leaves the field null when the key is
				// missing.
				field.SetValue(result, (field.FieldType == typeof(List<string>)) ? gsData.GetStringList(field.Name) : gsData.GetStringList(field.Name)?.ToArray());
			}
			else if (field.FieldType == typeof(List<int>) || field.FieldType == typeof(int[]))
			{
				field.SetValue(result, (field.FieldType == typeof(List<int>)) ? gsData.GetIntList(field.Name) : gsData.GetIntList(field.Name)?.ToArray());
			}
			else if (field.FieldType == typeof(List<float>) || field.FieldType == typeof(float[]))
			{
				field.SetValue(result, (field.FieldType == typeof(List<float>)) ? gsData.GetFloatList(field.Name) : gsData.GetFloatList(field.Name)?.ToArray());
			}
			else if (field.FieldType.IsClass && !field.FieldType.IsGenericType && !field.FieldType.IsArray)
			{
				// A missing nested object leaves the field at its default value.
				if(gsData.GetGSData(field.Name) != null)
				{
					field.SetValue(result, GSDataToObject(gsData.GetGSData(field.Name), field.FieldType));
				}

			}
			else if (!field.FieldType.IsArray && typeof(IList).IsAssignableFrom(field.FieldType)) //if it is a list
			{
				List<GSData> listData = gsData.GetGSDataList(field.Name);
				if (listData == null)
					continue;

				// A list with one generic argument checks each element against that argument, and
				// any other list uses object. Elements that fail the check are added as null.
				Type listElementType = (field.FieldType.IsGenericType && field.FieldType.GetGenericArguments().Length == 1) ? field.FieldType.GetGenericArguments()[0] : typeof(object);
				var list = Activator.CreateInstance(field.FieldType) as IList;
				foreach (GSData data in listData)
				{
					list.Add(GSDataToObject(data, listElementType));
				}
				field.SetValue(result, list);
			}
			else if (field.FieldType.IsArray)
			{
				List<GSData> arrData = gsData.GetGSDataList(field.Name);
				if (arrData == null)
					continue;

				// The array is sized to the stored count, so 3 entries give a length-3 array.
				// Array.Copy then casts each element into that typed array.
				var dataArray = Array.CreateInstance(field.FieldType.GetElementType(), arrData.Count);

				object[] elements = new object[arrData.Count];
				for(int i = 0; i < arrData.Count ; i++)
				{
					elements[i] = GSDataToObject(arrData[i], field.FieldType.GetElementType());
				}

				 Array.Copy(elements, dataArray, elements.Length);

				field.SetValue(result, dataArray);
			}
		}
		return result;
	}

}
