/*
 * Each public method loads one named scene, replacing the current one: camera opens "main", home
 * opens "menu".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour
{
    public void LaunchCamera()
    {
    	SceneManager.LoadScene("main");
    }
    
    public void LaunchHome()
    {
    	SceneManager.LoadScene("menu");
    }

    public void LauchGallery()
    {
        SceneManager.LoadScene("gallery");
    }

}
