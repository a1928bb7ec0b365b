/*
 * InputManager drops every event for a button whose Enable is false.
 */
using UnityEngine;

public class UI_Button : UI_BaseClass
{
	public GameObject RelatedObject;
	public bool Enable = true;
}
