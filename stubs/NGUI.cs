// Stand-in for the UI library (NGUI): the button being clicked, which the host sets, and a label's text.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}
