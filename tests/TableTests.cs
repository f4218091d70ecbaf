using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TableTests : EngineTest
{
	static void AssertAllFilled(SystemScene sys)
	{
		foreach (var p in typeof(SystemScene).GetProperties())
		{
			if (!p.Name.EndsWith("Prop")) continue;
			var v = p.GetValue(sys);
			Assert.True(v != null, p.Name);
			// For array tables, each element must also be set.
			if (v is object[] arr) Assert.All(arr, o => Assert.NotNull(o));
		}
	}

	[Theory]
	[InlineData(UserData.LocalizeId.Default, "SystemMessageSetting")]
	[InlineData(UserData.LocalizeId.Zh, "SystemMessageSetting_zn")]
	public void BootFillsEveryTableInThePlayersLanguage(UserData.LocalizeId lang, string file)
	{
		SystemSceneBuilder.RegisterPrefabs();
		// The language is set on the loaded save before Boot, so boot reads it when it chooses the
		// files.
		GameDataInstance.TryLoad().CurrentData.SetLocaliseId(lang);
		var sys = Boot();
		AssertAllFilled(sys);
		Assert.Equal(file, sys.SystemMessageSettingListProp.name);
	}

	[Fact]
	public void AMissingTableFileLeavesItsPropertyEmpty()
	{
		var copy = Path.Combine(DataFolder, "res");
		foreach (var f in Directory.GetFiles(Host.DataPath, "*", SearchOption.AllDirectories))
		{
			var to = Path.Combine(copy, Path.GetRelativePath(Host.DataPath, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			if (Path.GetFileName(f) != "SkillSetting.json") File.Copy(f, to);
		}
		Host.DataPath = copy;
		var sys = Boot();
		Assert.Null(sys.SkillSettingListProp);
		Assert.NotNull(sys.JobSettingListProp);
	}
}
