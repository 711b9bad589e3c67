/*
 * Shows a list divider's label text, set once through SetUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class Divider : MonoBehaviour
{
    public Text DividerText;
	public void SetUp(string _myText, ScrollList _scrollList) {
		DividerText.text = _myText;
	}

}
