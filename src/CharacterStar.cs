/*
 * Six-slot parallel arrays of star values, percents, fighting and max percents, with per-level
 * lists and star equipment for each slot.
 */
using System.Collections.Generic;

public class CharacterStar
{
    public int[] star = new int[6];
    public int[] percent = new int[6];
    public int[] fighting = new int[6];
    public int[] maxpercent = new int[6];

    public List<int>[] perStarLevel = new List<int>[6];

    public CharacterStarEquip[] pStarEquip = new CharacterStarEquip[6];
}
