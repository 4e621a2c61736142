/*
 * Builds one account-to-server record from each CSV row by reading five columns in a fixed order,
 * then appends it to a static list. Rows with no fields are skipped, and rows that repeat an
 * account and server are all kept.
 */
using System.Collections.Generic;
using UnityEngine;


// 表 AccServerRelation 对应数据结构
public class AccServerRelation
{
    public uint accountId;      // 账号
    public uint serverId;       // 区服id
    public uint characterNum;   // 角色数量
    public uint lastOnline;
    /// <summary>
    /// byte.TryParse stores 0 when the cell is empty, non-numeric or above 255.
    /// </summary>
    private byte isLastOnline;      // 最后在线
    
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        AccServerRelation asr = new AccServerRelation();
        int index = 0;
        uint.TryParse(arrStr[index++], out asr.accountId);
        uint.TryParse(arrStr[index++], out asr.serverId);
        uint.TryParse(arrStr[index++], out asr.characterNum);
        uint.TryParse(arrStr[index++], out asr.lastOnline);
        byte.TryParse(arrStr[index++], out asr.isLastOnline);

        mTemplateList.Add(asr);
    }

    static List<AccServerRelation> mTemplateList = new List<AccServerRelation>();
    public static string GetTableName() { return "accserverrelation"; }
}
