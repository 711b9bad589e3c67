/*
 * Each frame checks for the back button, which arrives as Escape, and opens a native confirm
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidButton : MonoBehaviour 
{
    void Update() 
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            ShowExitAlert();
        }
    }

    void ShowExitAlert() 
    {
        MNPopup pop = new MNPopup("Confirm Exit","Are you sure to exit the App?");
        // Only this action ends the app; Cancel and dismiss just log.
        pop.AddAction("Quit", delegate { Application.Quit();});
        pop.AddAction("Cancel", delegate { Debug.Log("action 2 action callback");});
        pop.AddDismissListener(delegate { Debug.Log("dismiss listener");});
        pop.Show();
    } 
}
