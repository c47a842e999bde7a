/*
 * Startup state: Start switches to the menu and loads saved scores; other methods do nothing.
 */
using UnityEngine;

public class StateInit : StateProcess
{
	public StateInit ()
	{
	}
	
    public void Start()
    {
        Game.instance.state = Game.State.MENU;
        Game.instance.ReadScore();
    }

    public void Update()
    {
    }

	public void OnGUI ()
	{
	}
}
