/*
 * Keeps a static table of immediate-mode GUI elements keyed by integer ID. AddObject stores a
 * target rect and places the drawn rect just off-screen on the side named by the transition. When
 * IsClicked or Label draws an element, it first moves the element 10% closer to its target, so
 * elements slide in. Reset puts elements back off-screen to replay the slide, and ClearCurrent
 * empties the table. Calls with an unknown ID do nothing.
 */
using UnityEngine;
using System.Collections;

public class GUIInterface
{
	public class GUIObject
	{
		public int ID;
		public Rect rect;
		public Rect rectCurrent;
		public string text;
		public string style;
		public Vector2 position;
		public TRANSITION transition;
	}
	
	public enum TRANSITION
	{
		LEFT,
		RIGHT,
		UP,
		BOTTOM,
		FIXE
	}
	
	// static members
	private static Hashtable buttonList = new Hashtable();

	//
	//
	// STATIC METHODS
	//
	//	

	public static void AddObject(int ID, Rect rect, string text, TRANSITION transition, string style) {
		// Registering an existing ID replaces that element. FIXE elements start at their target
		// and never slide.
		GUIObject button = new GUIObject();
		button.ID = ID;
		button.rect = rect;
		button.transition = transition;
		button.style = style;
		button.text = text;
		
		switch(transition) {
		case TRANSITION.RIGHT:
			button.rectCurrent = rect;
			button.rectCurrent.x = Screen.width;
			break;
		case TRANSITION.LEFT:
			button.rectCurrent = rect;
			button.rectCurrent.x = -rect.width;
			break;
		case TRANSITION.UP:
			button.rectCurrent = rect;
			button.rectCurrent.y = -rect.height;
			break;
		case TRANSITION.BOTTOM:
			button.rectCurrent = rect;
			button.rectCurrent.y = Screen.height;
			break;
		case TRANSITION.FIXE:
			button.rectCurrent = rect;
			break;
		}
		
		buttonList[ID] = button;
	}
	
	public static void Move(int ID, Rect rect) {
		if(buttonList.ContainsKey(ID)) {
			GUIObject button = (GUIObject)buttonList[ID];
			// Only the target changes, so the element eases toward the new rect over the next
			// draws.
			button.rect = rect;
		}
	}
	
	public static void Texte(int ID,string texte) {
		if(buttonList.ContainsKey(ID)) {
			GUIObject button = (GUIObject)buttonList[ID];
			button.text = texte;
		}		
	}
	
	public static void Reset(int ID) {
		if(buttonList.ContainsKey(ID)) {
			GUIObject button = (GUIObject)buttonList[ID];
			// FIXE has no case here, so those elements stay where they are.
			switch(button.transition) {
			case TRANSITION.RIGHT:
				button.rectCurrent = button.rect;
				button.rectCurrent.x = Screen.width;
				break;
			case TRANSITION.LEFT:
				button.rectCurrent = button.rect;
				button.rectCurrent.x = -button.rect.width;
				break;
			case TRANSITION.UP:
				button.rectCurrent = button.rect;
				button.rectCurrent.y = -button.rect.height;
				break;
			case TRANSITION.BOTTOM:
				button.rectCurrent = button.rect;
				button.rectCurrent.y = Screen.height;
				break;
			}
		}
	}
	
	public static void Reset() {
		foreach (DictionaryEntry entry in buttonList) {
			Reset((int)entry.Key);
		}
	}
	
	public static bool IsClicked(int ID) {
		if(buttonList.ContainsKey(ID)) {
			GUIObject button = (GUIObject)buttonList[ID];
			// The gap to the target shrinks by 10% per call. For example, x goes from 800 to a
			// target of 100 as 730, then 660, then 597.
			button.rectCurrent.x=(9f*button.rectCurrent.x+button.rect.x)/10f;
			button.rectCurrent.y=(9f*button.rectCurrent.y+button.rect.y)/10f;
			
			float transparent = 0.1f;
			// Draws four trailing ghost copies, offset by 128 px steps along guiOrientation, with
			// alpha 0.1, 0.05, 0.025 and 0.0125.
			for(int i =1;i<5;i++) {
				GUI.color = new Color(1,1,1,transparent);
				transparent/=2f;
				Rect rectPos = button.rectCurrent;
				
				rectPos.x-=Game.instance.guiOrientation.x*i*128f;
				rectPos.y+=Game.instance.guiOrientation.y*i*128f;
				GUI.Label(rectPos, button.text, button.style);
			}		
			
			// The color is restored to opaque so the real button and any later GUI calls are not
			// faded.
			GUI.color = new Color(1,1,1,1);
			// A click also plays the LASER1 sound before reporting true.
			if(GUI.Button(button.rectCurrent, button.text, button.style)) {
				AudioInterface.instance.PlayFX(AudioInterface.FX.LASER1);
				return true;
			}
		}
		return false;
	}
	
	public static void Label(int ID) {
		if(buttonList.ContainsKey(ID)) {
			GUIObject button = (GUIObject)buttonList[ID];
			button.rectCurrent.x=(9f*button.rectCurrent.x+button.rect.x)/10f;
			button.rectCurrent.y=(9f*button.rectCurrent.y+button.rect.y)/10f;
			GUI.Label(button.rectCurrent, button.text, button.style);
		}
	}
	
	public static void ClearCurrent() {
		buttonList.Clear();
	}

};
