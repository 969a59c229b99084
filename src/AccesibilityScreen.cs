/*
 * Groups the accessible items under one screen and moves the selection between them for the
 * Accesibility controller. Initialize must run before OnEnable will register the screen with the
 * controller. Popups remember the screen that was selected before them and hand the selection back
 * when they are disabled. SelectItem refuses inactive or disabled items, and SelectNext and
 * SelectPrev rely on that to skip them. SelectItem also scrolls the optional ScrollRect with a
 * DOTween move to keep the chosen item in view.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public class AccesibilityScreen: MonoBehaviour
{
	//Settings
	public bool isPopup;

	[Header("Auto scrolling")]
	public ScrollRect scrollRect;

	public List<AccesibilityItem> items{ get; private set; }
	public AccesibilityItem selectedItem{ get; private set; }


	private AccesibilityScreen previous;
	private Accesibility parent;

	private bool initialized;

	public void Initialize(Accesibility parent){
		this.parent = parent;
		// Includes inactive children, and the hierarchy order sets the navigation order.
		items = new List<AccesibilityItem> (GetComponentsInChildren<AccesibilityItem> (true));

		foreach (var item in items) {
			item.Initialize (this);
		}
		this.initialized = true;
	}

	void OnEnable(){
		// parent is set only by Initialize, so enabling the screen before that does nothing.
		if (parent != null && parent.enabled) {
			if (isPopup) {
				this.previous = parent.selectedScreen;
				SelectItem (items [0]);
			}
			if (this.initialized) {
				parent.SelectScreen (this);
			}
		}
	}

	void OnDisable(){
		if (parent.enabled) {
			if (isPopup) {
				parent.SelectScreen (previous);
			}
		}
	}

	public bool SelectItem(AccesibilityItem item){
		if (!item.gameObject.activeInHierarchy)
			return false;
		if (!item.enabled)
			return false;
		selectedItem = item;
		selectedItem.OnSelect ();

		if (scrollRect != null) {
			if (selectedItem.transform.IsChildOf (scrollRect.content.transform)) {
				Canvas.ForceUpdateCanvases();
				if (scrollRect.content.sizeDelta.y != 0) {
					// Compares the item's world y position with the content height. For example, y
					// 50 in content 1000 tall gives 0.05, which is below 0.1, so the content moves
					// up 200 units over half a second unless the scrollbar is already at its end.
					var ratio = selectedItem.transform.position.y / scrollRect.content.sizeDelta.y;
					if (ratio < 0.1f && scrollRect.verticalScrollbar.value > 0) { //Sprawdź czy elelement nie jest u góry a scrolRect nie jest na samej górze
						scrollRect.content.DOLocalMoveY (scrollRect.content.localPosition.y + 200, 0.5f);
					} else if (ratio > 0.3f && scrollRect.verticalScrollbar.value < 1) { //Sprawdź czy element nie jest na dole, a scrollRect nie jest na samym dole
						scrollRect.content.DOLocalMoveY (scrollRect.content.localPosition.y - 200, 0.5f);
					}
				}

			}
		}

		return true;
	}

	public void SelectNext(int offset = 1){
		// With no selection IndexOf gives -1, so the first step lands on index 0; running past the
		// end wraps to the first item.
		int nextIndex = items.IndexOf (selectedItem) + offset;
		if (nextIndex < items.Count) {
			if (!SelectItem (items [nextIndex])) {
				SelectNext (offset+1); //Get next if inactive
			}
		} else {
			SelectItem (items [0]);
		}
	}


	public void SelectPrev(int offset = 1){
		// With no selection the index starts at -2, so it wraps to the last item.
		int nextIndex = items.IndexOf (selectedItem) - offset;
		if (nextIndex >= 0) {
			if (!SelectItem (items [nextIndex])) {
				SelectPrev (offset+1); //Get prev if inactive
			}
		} else {
			SelectItem (items [items.Count - 1]);
		}
	}
}
