// Stand-in for CRI ADX2's CriAtom (sound library front): category volumes and cue sheets are held as
// values; nothing is played, so the bus analysers read silence.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
	private static readonly List<CriAtomCueSheet> cueSheets = new List<CriAtomCueSheet>();

	static CriAtom()
	{
		EngineLoop.OnReset += () =>
		{
			categoryVolumes.Clear();
			cueSheets.Clear();
		};
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		categoryVolumes[name] = volume;
	}

	public static float GetCategoryVolume(string name)
	{
		float volume;
		return categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
	}

	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		CriAtomCueSheet sheet = new CriAtomCueSheet();
		sheet.name = name;
		sheet.acbFile = acbFile;
		sheet.awbFile = awbFile;
		sheet.acb = new CriAtomExAcb();
		cueSheets.RemoveAll(s => s.name == name);
		cueSheets.Add(sheet);
		return sheet;
	}

	public static void RemoveCueSheet(string name)
	{
		foreach (CriAtomCueSheet sheet in cueSheets.FindAll(s => s.name == name))
		{
			if (sheet.acb != null)
			{
				sheet.acb.Dispose();
			}
		}
		cueSheets.RemoveAll(s => s.name == name);
	}

	public static void AttachDspBusSetting(string settingName) { }

	public static void SetBusAnalyzer(bool sw) { }

	public static CriAtomExAsr.BusAnalyzerInfo GetBusAnalyzerInfo(int bus)
	{
		return new CriAtomExAsr.BusAnalyzerInfo(8);
	}
}

/// <summary>A registered cue sheet: its name, files and loaded ACB.</summary>
public class CriAtomCueSheet
{
	public string name = string.Empty;
	public string acbFile = string.Empty;
	public string awbFile = string.Empty;
	public CriAtomExAcb acb;
}
