/*
 * Whenever the table repositions, sets Container's height to its child widgets' summed heights
 * plus MarginHeight, e.g. 40 + 60 + 10 = 110.
 */
using UnityEngine;

public class UIResizeWithContent : MonoBehaviour {

	public UIWidget Container;
	public UITable Table;
	public int MarginHeight;

	private int SumHeight = 0;

	// Use this for initialization
	void Start () {
		Table.onReposition +=	new UITable.OnReposition(Reposition);
	}
	
	void Reposition() {
		SumHeight = 0;
		Table.GetChildList().ForEach(t => {
            SumHeight += t.GetComponent<UIWidget>().height;
        });
		Container.height = SumHeight + MarginHeight;
	}


}
