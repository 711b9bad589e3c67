using UnityEngine;
using UnityEngine.UI;

public class SwitchList : MonoBehaviour
{
    public Image selectLine;
    public ScrollList scrollList;

    public void MoveSelectLine(Button myButton)
    {
        Vector3 transform = myButton.transform.position;

        selectLine.transform.position = transform;
    }

    public void ChangeList(int _listName)
    {
        scrollList.listName = _listName;
        scrollList.RefreshDisplay();
    }
}
