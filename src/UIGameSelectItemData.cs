/*
 * Adds no fields to UIGameItemData; only its type differs.
 */
using ZalleVik;

public class UIGameSelectItemData : UIGameItemData
{
}
