namespace CRI.Adx2
{
	/// <summary>
	/// File binders. Each value is the index of its loader in LoaderManager's cpk loader list; All stands for every binder and has no loader.
	/// </summary>
	public enum BinderType
	{
		Menu,
		Music,
		Preview,
		Scenario,
		All,
	}
}
