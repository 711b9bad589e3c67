/*
 * Tab control that moves the highlight line to the pressed button and rebuilds the scroll list
 * with the chosen list.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchList : MonoBehaviour
{
    public Image selectLine;
    public ScrollList scrollList;

    public void MoveSelectLine(Button myButton)
    {
        selectLine.transform.position = myButton.transform.position;
    }

    public void ChangeList(int _listName)
    {
        scrollList.listName = _listName;
        scrollList.RefreshDisplay();
    }
}
