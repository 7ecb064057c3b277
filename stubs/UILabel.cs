// Stand-in for NGUI's UILabel: the text it shows.
public class UILabel : UnityEngine.MonoBehaviour {
	public string text;
}
