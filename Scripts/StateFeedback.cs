/*
 * Feedback screen state that only clears its text in Start and returns to the menu on Escape; Exit
 * and OnGUI do nothing.
 */
using UnityEngine;

public class StateFeedback : StateProcess
{
        private string feedbackText=string.Empty;

	public StateFeedback ()
	{
	}

	public void Start()
	{
            feedbackText = string.Empty;
	}
	
        public void Update ()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Game.instance.state = Game.State.MENU;
            }
	}

        public override void Exit()
        {
        }

        public void OnGUI()
        {
        }
}
