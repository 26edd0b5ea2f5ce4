// Stand-in for CRI File System's request objects: a request is yielded (it waits while not done) or
// waited for with WaitForDone.
using System.Collections;
using UnityEngine;

public abstract class CriFsRequest : IEnumerator, System.IDisposable
{
	public abstract bool isDone { get; }

	public string error { get; protected set; }

	public virtual void Dispose()
	{
	}

	public Coroutine WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(this);
	}

	object IEnumerator.Current { get { return null; } }

	bool IEnumerator.MoveNext()
	{
		return !isDone;
	}

	void IEnumerator.Reset()
	{
	}
}

/// <summary>A CPK bind; done once the bind leaves the analyse state.</summary>
public class CriFsBindRequest : CriFsRequest
{
	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		this.path = path;
		bindId = CriFsBinder.StartBind(path);
	}

	public string path { get; private set; }

	public uint bindId { get; private set; }

	public override bool isDone
	{
		get
		{
			CriFsBinder.Status status = CriFsBinder.GetStatus(bindId);
			if (status == CriFsBinder.Status.Analyze)
			{
				return false;
			}
			if (status == CriFsBinder.Status.Error && error == null)
			{
				error = "Failed to bind " + path;
			}
			return true;
		}
	}
}
