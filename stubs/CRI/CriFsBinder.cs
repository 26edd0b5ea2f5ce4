// Stand-in for CRI File System's CriFsBinder: bind ids and their state. A bind is analysed during the
// frame it starts in and completes on a later frame, if the CPK file exists (else it ends in error).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriFsBinder : System.IDisposable
{
	public enum Status
	{
		Analyze,
		Complete,
		Unbind,
		Removed,
		Error
	}

	private class Bind
	{
		public string path;
		public int frame;
		public bool unbound;
	}

	private static readonly Dictionary<uint, Bind> binds = new Dictionary<uint, Bind>();
	private static uint lastId;

	static CriFsBinder()
	{
		EngineLoop.OnReset += () => binds.Clear();
	}

	internal static uint StartBind(string path)
	{
		Bind bind = new Bind();
		bind.path = path;
		bind.frame = Time.frameCount;
		binds[++lastId] = bind;
		return lastId;
	}

	public static Status GetStatus(uint bindId)
	{
		Bind bind;
		if (!binds.TryGetValue(bindId, out bind))
		{
			return Status.Removed;
		}
		if (bind.unbound)
		{
			return Status.Unbind;
		}
		if (Time.frameCount <= bind.frame)
		{
			return Status.Analyze;
		}
		return File.Exists(bind.path) ? Status.Complete : Status.Error;
	}

	public static void Unbind(uint bindId)
	{
		binds.Remove(bindId);
	}

	public void Dispose()
	{
	}
}
