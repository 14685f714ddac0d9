using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// The game's tables: MCsv reads asset/csv/<Name>.csv through FileList's local list, as the game
// does once the download process has installed its files in the persistent folder.
[Collection("Engine")]
public class TableTests : IDisposable
{
	readonly string work = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
	readonly string persistent;
	readonly StringBuilder log = new StringBuilder();

	public TableTests()
	{
		persistent = Path.Combine(work, "persistent");
		Directory.CreateDirectory(Path.Combine(work, "Assets", "StreamingAssets"));
		EngineHost.Init(Path.Combine(work, "Assets"), persistent);
		AppConf.Init(new AppConf.InitParam { PersistentDataPath = Application.persistentDataPath + "/" });
		EngineHost.OnLog += OnLog;
		// A fresh MCsv, as after the library is loaded: its cache lives as long as the process.
		typeof(LSingleton<MCsv>).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose()
	{
		EngineHost.OnLog -= OnLog;
		Directory.Delete(work, true);
	}

	void OnLog(string text)
	{
		lock (log)
		{
			log.AppendLine(text);
		}
	}

	// Installs the tables in the persistent folder and the local file list that names them.
	void Install(params string[] nameThenText)
	{
		string list = "path,size,md5,version,level,from\n";
		for (int i = 0; i < nameThenText.Length; i += 2)
		{
			string rel = "asset/csv/" + nameThenText[i] + ".csv";
			Directory.CreateDirectory(Path.Combine(persistent, "asset", "csv"));
			File.WriteAllText(Path.Combine(persistent, rel), nameThenText[i + 1]);
			list += rel + ",0,,100,0,Persistent\n";
		}
		File.WriteAllText(Path.Combine(persistent, "fileList.csv"), list);
		Assert.True(FileList.InitLocalFileList(Path.Combine(persistent, "fileList.csv")));
	}

	[Fact]
	public void ReadsRowsSkippingMarkedColumnsAndLinesWithJsonListAndDictionaryCells()
	{
		Install(
			"ItemModel",
			"id,type,asset,$note,bornFx,a_bind_1,a_bind_2,a_pos_1,a_pos_2,a_level_1\n" +
			"#编号,类型,资源,备注,特效,挂点,挂点,位置,位置,等级\n" +
			"*uint,enum,string,string,json,enum,enum,json,json,json\n" +
			"1,RWeapon,item_sword,{not json,\"[101,102]\",RWeapon,Head,\"[1,2,3]\",\"{\"\"x\"\":4,\"\"y\"\":5,\"\"z\"\":6}\",\"[7,8]\"\n" +
			"2,Body,\\[boss],,,Head,,\"[0,0,1]\",,\n",
			"WingLevel",
			"id,name,exp,k_attr_1,v_attr_1,k_attr_2,v_attr_2\n" +
			"1,wing_1,100,hpmax,50,patk,7\n" +
			"2,wing_2,200,pdef,9,,\n");

		Dictionary<uint, ECsvBase> models = LSingleton<MCsv>.Instance.GetDict<ECsvItemModel>();
		Assert.Equal(new uint[] { 1, 2 }, models.Keys);
		ECsvItemModel sword = LSingleton<MCsv>.Instance.Get<ECsvItemModel>(1);
		Assert.Equal(EAvatar.Type.RWeapon, sword.type);
		Assert.Equal("item_sword", sword.asset);
		Assert.Equal(new uint[] { 101, 102 }, sword.bornFx);
		Assert.Equal(new[] { Bind.RWeapon, Bind.Head }, sword.bind);
		Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) }, sword.pos);
		Assert.Equal(new uint[] { 7, 8 }, Assert.Single(sword.level));
		// A leading backslash keeps text that looks like JSON; a list ends at its first empty cell.
		ECsvItemModel boss = LSingleton<MCsv>.Instance.Get<ECsvItemModel>(2);
		Assert.Equal("[boss]", boss.asset);
		Assert.Null(boss.bornFx);
		Assert.Equal(new[] { Bind.Head }, boss.bind);
		Assert.Equal(new[] { new Vector3(0, 0, 1) }, boss.pos);
		Assert.Empty(boss.level);

		ECsvWingLevel wing = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(1);
		Assert.Equal("wing_1", wing.name);
		Assert.Equal(100, wing.exp);
		Assert.Equal(new Dictionary<CsvKey, int> { { CsvKey.hpmax, 50 }, { CsvKey.patk, 7 } }, wing.attr);
		Assert.Equal(new Dictionary<CsvKey, int> { { CsvKey.pdef, 9 } }, LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(2).attr);

		// The note column is never parsed, so its text raises no JSON error.
		Assert.DoesNotContain("Error", log.ToString());
	}

	[Fact]
	public void AMissingTableIsReportedAndReadsAsEmpty()
	{
		Install();

		Dictionary<uint, ECsvBase> costs = LSingleton<MCsv>.Instance.GetDict<ECsvCost>();
		Assert.NotNull(costs);
		Assert.Empty(costs);
		Assert.Contains("Error:  table ECsvCost not found!!!", log.ToString());
		Assert.Equal(0, LSingleton<MCsv>.Instance.Cost(MCsv.Cost_Attack));
	}
}
