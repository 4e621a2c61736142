/*
 * Shows one StringData row as two name/value label pairs, a/b and c/d; a null item hides the cell.
 */
using ZalleVik;
using UnityEngine;


[AddComponentMenu("GUI/Tabel Form/Items/AttrItem")]
public class PetStatAttrItemSlot : UIItemSlot
{
		public UILabel lblName;
		public UILabel lblValue;
		public UISprite icon;
		public UILabel lblName1;
		public UILabel lblValue1;
       
        
        protected override void OnReset()
        {
                base.OnReset ();
                
                StringData attr = GetItemData<StringData> ();
                if (attr != null) {                      
					lblName.text = attr.a;
					lblValue.text= attr.b;		
				// The icon is shown only when the second name c is non-empty.
				if (attr.c==string.Empty)
					icon.gameObject.SetActive(false);
				else
					icon.gameObject.SetActive(true);
				lblName1.text=attr.c;
				lblValue1.text= attr.d;		
                } else
                        gameObject.SetActive (false);
        }
}
