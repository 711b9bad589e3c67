/*
 * On start, purges vouchers expired over 3 days and bin entries over 7, saves, then opens the home
 * scene.
 */
using UnityEngine;

public class PerformAutoDelete : MonoBehaviour
{
	public LoadSaveGame LoadSaveGame; 
	public ChangeScene ChangeScene;
    void Start()
    {
        ChangeScene = GetComponent<ChangeScene>();
        LoadSaveGame.AutoDelete(3,7);
        LoadSaveGame.SaveGame();
        ChangeScene.LaunchHome();
    }

}
