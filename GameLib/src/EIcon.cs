/*
 * Builds an icon record of id, name and atlas from one CSV line.
 */
using UnityEngine;

public class EIcon
{
	public int id;					/// ID
	public string icon;				/// 名称
	public string atlas;			/// 图集
	public EIcon(ECsvLine line)
	{
		id = line["id"].ToInt32();
		icon = line["icon"].ToString();
		atlas= line["atlas"].ToString();
	}
}
