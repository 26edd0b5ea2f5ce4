/*
 * Pairs a user name with a GameUnit.Name model type; the constructor overwrites the Kanade and
 * empty-string field defaults.
 */
using UnityEngine;

namespace Dress
{
	/// <summary>
	/// ドレスルームのユーザーデータ
	/// </summary>
	public class DressUserData
	{

		/// <summary>
		/// ユーザーネーム
		/// </summary>
		private string userName = string.Empty;
		public string UserName
		{
			get { return userName; }
		}


		/// <summary>
		/// モデルタイプ
		/// </summary>
		private GameUnit.Name modelType = GameUnit.Name.Kanade;
		public GameUnit.Name ModelType
		{
			get { return modelType; }
		}

		public DressUserData(string userName, GameUnit.Name modelType)
		{
			this.userName = userName;
			this.modelType = modelType;
		}
	}
}
