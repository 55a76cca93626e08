using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene and popup flow. A scene or popup named N is an object with the component NHandler. A scene change
/// takes effect on the next frame; popups stack on top of the scene.
/// </summary>
public class Scene : MonoBehaviour
{
	class Popup
	{
		public GameObject gameObject;
		public IPopupWnd handler;
		public Callback<object> onClose;
	}

	public Camera sceneCamera;
	public Camera popupCamera;
	private string nextScene;
	private object nextParam;

	private static Scene instance;
	private static GameObject current;
	private static IGameScene currentHandler;
	private static List<Popup> popups = new List<Popup>();
	private static GameObject blocker;

	private static Scene Instance
	{
		get {
			if (instance == null) instance = new GameObject("Scene").AddComponent<Scene>();
			return instance;
		}
	}

	public static Camera SceneCamera { get { return Instance.sceneCamera; } }

	public static Camera PopupCamera { get { return Instance.popupCamera; } }

	public static bool IsBlocked { get { return blocker != null; } }

	public static void ChangeTo(string name, object param = null)
	{
		Instance.nextScene = name;
		Instance.nextParam = param;
	}

	public static bool IsCurtain()
	{
		return instance != null && instance.nextScene != null;
	}

	void Update()
	{
		if (nextScene == null) return;
		string name = nextScene;
		object param = nextParam;
		nextScene = null;
		nextParam = null;

		if (currentHandler != null)
		{
			currentHandler.OnLeaveScene();
			Destroy(current);
		}
		current = new GameObject(name);
		currentHandler = (IGameScene)current.AddComponent(Type.GetType(name + "Handler"));
		currentHandler.DoDataExchange();
		currentHandler.OnEnterScene(param);
	}

	public static void ShowPopup(string name, object param = null, Callback<object> onClose = null)
	{
		Popup popup = new Popup();
		popup.gameObject = new GameObject(name);
		popup.handler = (IPopupWnd)popup.gameObject.AddComponent(Type.GetType(name + "Handler"));
		popup.onClose = onClose;
		popups.Add(popup);
		popup.handler.DoDataExchange();
		popup.handler.OnEnterPopup(param);
	}

	/// <summary>
	/// Closes the top popup and hands result to its onClose.
	/// </summary>
	public static void ClosePopup(object result = null)
	{
		if (popups.Count == 0) return;
		Popup popup = popups[popups.Count - 1];
		popups.RemoveAt(popups.Count - 1);
		popup.handler.OnLeavePopup();
		Destroy(popup.gameObject);
		if (popup.onClose != null) popup.onClose(result);
		PopupQueue.RunWaiting();
	}

	public static bool IsPopupOpen()
	{
		return popups.Count > 0;
	}

	/// <summary>
	/// The current scene takes its data anew, to show what has changed.
	/// </summary>
	public static void Refresh()
	{
		if (currentHandler != null) currentHandler.DoDataExchange();
	}

	/// <summary>
	/// Shows msg on the camera's layer and holds input until UnBlock.
	/// </summary>
	public static void BlockWithMsg(string msg, Camera cam)
	{
		UnBlock(cam);
		blocker = new GameObject("Blocker");
		blocker.transform.parent = cam.transform;
		blocker.AddComponent<tk2dTextMesh>().text = msg;
	}

	public static void UnBlock(Camera cam)
	{
		if (blocker == null) return;
		Destroy(blocker);
		blocker = null;
	}
}
