// Stand-in for UniRx.CancellationToken: tells a coroutine-made stream that its observer has gone.
using System;

namespace UniRx
{
	public struct CancellationToken
	{
		private readonly Func<bool> isCancelled;

		internal CancellationToken(Func<bool> isCancelled)
		{
			this.isCancelled = isCancelled;
		}

		public bool IsCancellationRequested
		{
			get { return isCancelled != null && isCancelled(); }
		}
	}
}
