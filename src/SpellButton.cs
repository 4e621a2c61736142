/*
 * While the hero's spell hint is active, forwards drag deltas from this button to its cell's
 * SpellContainerDirForm through ShowDir, together with a radius of 100.
 */
using UnityEngine;

public class SpellButton : MonoBehaviour
{
    private SpellCell spellCell;

    int radius = 100;
    // Use this for initialization
    void Awake()
    {
        spellCell = gameObject.GetComponent<SpellCell>();
    }

    void OnDrag(Vector2 delta)
    {
        if (Hero.MyHero.Controller == null)
            return;
        if (!Hero.MyHero.Controller.m_SpellHint.m_bNowInHint)
        {
            return;
        }
        SpellContainerDirForm form = spellCell.baseForm as SpellContainerDirForm;
        form.ShowDir(delta, radius);
    }
}
