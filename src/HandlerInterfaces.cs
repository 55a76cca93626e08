/*
 * Declares the callback contracts for scene, popup and overlay handlers, which all inherit
 * DoDataExchange from IHandlerBase. It also declares scroll page and level notifications and a
 * named transition effect.
 */
using UnityEngine;
using System;
using System.Collections;

public interface IHandlerBase {
	void DoDataExchange();
}

public interface IGameScene : IHandlerBase {
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IPopupWnd : IHandlerBase {
	void OnEnterPopup(object param);
	void OnLeavePopup();
}

public interface IUIOverlay : IHandlerBase {
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}

public interface IScrollPage {
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

public interface IScrollLevel : IScrollPage {
	/// <summary>
	/// Implementers must assign enable before returning, since it is an out parameter.
	/// </summary>
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}

public interface ITransition {
	string Name { get; }
	/// <summary>
	/// Returns an IEnumerator, so the effect can run as a Unity coroutine, invoking the two actions
	/// as it leaves and enters scenes.
	/// </summary>
	IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene);
}
