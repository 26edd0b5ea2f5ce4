/*
 * Abstract parser that the response handler delegates to: Parse turns an HttpResponse into a
 * NetworkError through the command, and both ToObject overloads return default(T) unless a
 * subclass overrides them.
 */
using MsgPack;

namespace VELBEVEX.Network
{
	// 各API個別Parseクラスの基底
	// Parseの実装している案件はこのクラス使用を推奨。
	// それ以外の共通パースを作る場合はNwResponseクラス側での差し替えを行う。
	public abstract class NwParseBase
	{
		public class Result<T>
		{
			// Serverで定義されているApi情報
			public Error error;
			public T data;
		}

		public class Error
		{
			public int code;
			public string message;
		}
		
		public abstract NetworkError Parse (NwCmdBase cmd, HttpResponse response);
		
		public virtual T ToObject <T>(string text)
		{
			return default(T);
		}

		public virtual T ToObject <T>(byte[] bytes)
		{
			return default(T);
		}
	}
}
