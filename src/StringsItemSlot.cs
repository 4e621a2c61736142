/*
 * Fills a three-label row from StringData and shows the background only on even-numbered rows.
 * When nc is non-zero, YieldExc plays a gain: b shows nb minus nc and c shows nc for three
 * seconds, then c slides onto b over one second and b shows the total nb.
 */
using System.Collections;
using ZalleVik;
using UnityEngine;


[AddComponentMenu("GUI/Tabel Form/Items/StringItem")]
public class StringsItemSlot : UIItemSlot
{

	public UILabel a;
	public UILabel b;
	public UILabel c;
	
	Vector3 oldPos;
	StringData data;
	
	public GameObject bg;

	void Awake()
	{
		// Remembers c's starting position so each replay can put c back before sliding it.
		oldPos = c.transform.localPosition;
	}


    protected override void OnReset()
    {
		base.OnReset();
        data = GetItemData<StringData>();
        if (data != null)
        {
			a.text = data.a;
			if (data.nc != 0)
			{
				StartCoroutine ("YieldExc");
			}
			else
			{
				b.text= data.b;
				c.text= data.c;
			}
        }
		int index;
		// The row number is read from the GameObject's name; a name that isn't an integer leaves
		// bg unchanged.
		if (bg != null && int.TryParse (name, out index))
		{

			if ( index % 2 == 0)
			{
				bg.SetActive (true);
			}
			else{bg.SetActive (false);}
		}
	}
	public IEnumerator YieldExc()
	{
		c.transform.localPosition = oldPos;
		b.text = (data.nb - data.nc).ToString();
		c.text = data.nc.ToString();
		yield return new WaitForSeconds (3);
		TweenPosition.Begin (c.transform.gameObject, 1f, b.transform.localPosition);
		yield return new WaitForSeconds (1);
		c.text = string.Empty;
		b.text = data.nb.ToString();

	}


}
