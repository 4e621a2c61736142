/*
 * Loads rows of the "chat_menu" table into mTemplateList, keyed by id. Each row holds four NPC and
 * player text pairs, with escaped line breaks turned into real ones.
 */
using System;
using System.Collections.Generic;
using ZalleVik;

public class ChatMenu
{
	public const int NPC_LINE_NUM = 4;
	public uint id;
	public string strNpc1;
	public string strPlayer1;
	public string strNpc2;
	public string strPlayer2;
	public string strNpc3;
	public string strPlayer3;
	public string strNpc4;
	public string strPlayer4;
	public static Dictionary<uint, ChatMenu> mTemplateList = new Dictionary<uint, ChatMenu>();

	public ChatMenu()
	{ }
	/// <summary>
	/// Empty rows are ignored silently, and rows with one to eight columns only log a warning. Add
	/// throws on a repeated id, unlike the indexer used by the other loaders.
	/// </summary>
	public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
	{
		string[] line = csvRow.ToArray();
		if (line.Length > 0)
		{
			if (line.Length >= 9)
			{

				ChatMenu template = new ChatMenu();
				int pIndex = 0;

				uint.TryParse(line[pIndex++], out template.id);

				template.strNpc1 = ParseString(line[pIndex++]);
				template.strPlayer1 = ParseString(line[pIndex++]);
				template.strNpc2 = ParseString(line[pIndex++]);
				template.strPlayer2 = ParseString(line[pIndex++]);
				template.strNpc3 = ParseString(line[pIndex++]);
				template.strPlayer3 = ParseString(line[pIndex++]);
				template.strNpc4 = ParseString(line[pIndex++]);
				template.strPlayer4 = ParseString(line[pIndex++]);

				mTemplateList.Add(template.id, template);
			}
			else
			{
				Debuger.LogWarning("error");
			}
		}
	}

	/// <summary>
	/// Turns the two characters backslash and n into a newline, so a cell reading Hi\nthere
	/// displays on two lines.
	/// </summary>
	private static string ParseString(string str)
	{
		return str.Replace("\\n", "\n");
	}

	
	public static string GetTableName()
	{
		return "chat_menu";
	}
}
