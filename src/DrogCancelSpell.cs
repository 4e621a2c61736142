/*
 * While a spell is being dragged, the red direction background shows only when the pointer is over
 * the object named CancelSpBtn. Releasing on that object sets the hero's IsCancelSpell flag and
 * hides the background.
 */
using UnityEngine;

public class DrogCancelSpell : UIDragDropItem
{
    private const string targeBtnName = "CancelSpBtn";
    
    protected override void OnDragDropRelease(GameObject surface)
    {
        // The match is by GameObject name, so renaming the button in the scene stops the cancel
        // from firing.
        if (surface != null && surface.name == targeBtnName)
        {
            Hero.MyHero.IsCancelSpell = true;
            SpellForm.Instance.ShowRedDirBG(false);
            base.OnDragDropRelease(surface);
        }
        else
        {
            base.OnDragDropRelease(surface);
        }
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        if (UICamera.currentTouch.dragged == null)
        {
            return;
        }

        // Passing true includes inactive children, so every sprite and label under the dragged
        // object is hidden, leaving it invisible while it moves.
        Transform[] _children = UICamera.currentTouch.dragged.GetComponentsInChildren<Transform>(true);


        for (int i = 0; i < _children.Length; ++i) 
        {
            if (_children[i].GetComponent<UISprite>() != null) 
            {
                _children[i].GetComponent<UISprite>().enabled = false;
            }
            if (_children[i].GetComponent<UILabel>() != null) 
            {
                _children[i].GetComponent<UILabel>().enabled = false;
            }
        }
    }

    protected override void OnDrag(Vector2 delta)
    {
        base.OnDrag(delta);

        if (UICamera.hoveredObject == null)
        {
            return;
        }

        if (SpellForm.Instance == null)
        {
            return;
        }

        if (UICamera.hoveredObject.name == targeBtnName)
        {
            SpellForm.Instance.ShowRedDirBG(true);
        }
        else
        {
            SpellForm.Instance.ShowRedDirBG(false);
        }
    }
}
