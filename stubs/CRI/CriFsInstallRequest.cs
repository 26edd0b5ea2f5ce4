// Stand-in for CRI File System's install request: copies a file from a URL (http or https, a file URL
// or a plain path) to a local path in the background; done when the copy ends, error set on failure.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

public class CriFsInstallRequest : CriFsRequest
{
	private static readonly HttpClient client = new HttpClient();
	private readonly Task task;

	internal CriFsInstallRequest(string sourcePath, string destinationPath)
	{
		task = Task.Run(() => Copy(sourcePath, destinationPath));
	}

	public override bool isDone
	{
		get
		{
			if (!task.IsCompleted)
			{
				return false;
			}
			if (task.IsFaulted && error == null)
			{
				Exception e = task.Exception.GetBaseException();
				error = e.Message;
			}
			return true;
		}
	}

	private static async Task Copy(string source, string destination)
	{
		string folder = Path.GetDirectoryName(destination);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		string temp = destination + ".tmp";
		if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
		{
			using (HttpResponseMessage response = await client.GetAsync(source).ConfigureAwait(false))
			{
				if (!response.IsSuccessStatusCode)
				{
					throw new IOException("HTTP " + (int)response.StatusCode + " " + source);
				}
				File.WriteAllBytes(temp, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
			}
		}
		else
		{
			string path = source.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(source).LocalPath : source;
			File.Copy(path, temp, true);
		}
		File.Move(temp, destination, true);
	}
}
