/*
 * Shows one-time manual popups and preloads their images. IsShow lengthens the saved seen-flags
 * array so the type's index exists, and allows display only once the tutorial has ended and that
 * flag is still false. Show loads the image through GetTexture, saves the seen flag, fills a copy
 * of manualPref and opens it as a popup. Closing the popup runs completedEvent and destroys the
 * copy a frame later. LoadAllAssets separately downloads each distinct positive image id listed in
 * ManualList.
 */
using System.Linq;
using UnityEngine;

namespace Manual
{
    public class ManualManager : SingletonMonoBehaviour<ManualManager>
    {
        [SerializeField]
        private ManualCustomParts manualPref;

        /// <summary>
        /// 指定したマニュアルを表示する
        /// </summary>
        public void Show(ManualType type, System.Action completedEvent)
        {
            // 表示対象でない場合は終了
            if(!IsShow(type))
            {
                // 終了ハンドラを呼んで終了
                completedEvent();
                return;
            }

            // マニュアルを表示する
            var manual = UnityEngine.Object.Instantiate(manualPref);
            var manualData = SingletonClass<GameData>.Instance.DefaultAsset.GetData<ManualList>();
            // completedEvent doubles as the error handler, so a failed image load ends Show
            // without setting the seen flag, and IsShow will allow the manual again.
            GetTexture(manualData.param[(int)type].Image, (image) =>
            {
                // 見たことのあるフラグを立てる
                UserDataLoader.SaveData.IsManualAlreadys[(int)type] = true;
                UserDataLoader.Save();

                // マニュアルの中身を設定
                manual.SetData(manualData.param[(int)type], image);
                PopupWindowManager.OpenCustom(manual.gameObject, () =>
                {
                    // 終了ハンドラを呼んで終了
                    completedEvent();
                    // Destruction is deferred one frame, so it happens after completedEvent and
                    // the close callback have returned.
                    MonoBehaviourExtension.ExtensionClass.DelayFrame(this, 1, () =>
                        {
                            // マニュアル削除
                            Destroy(manual.gameObject);
                        });
                }, null, null, PopupWindow.ButtonSpriteType.Close);
            }, completedEvent);
        }

        /// <summary>
        /// マニュアルを表示するか？
        /// </summary>
        public bool IsShow(ManualType type)
        {
            if(UserDataLoader.SaveData.IsManualAlreadys.Length <= (int)type)
            {
                var arr = UserDataLoader.SaveData.IsManualAlreadys;
                // Resize keeps existing flags and fills new slots with false; for example, length
                // 3 and type 5 gives length 6, with indexes 3 to 5 unseen.
                System.Array.Resize(ref arr, (int)type + 1);
                UserDataLoader.SaveData.IsManualAlreadys = arr;
                UserDataLoader.Save();
            }
            // チュートリアルが終わっていない場合、表示しない
            return Tutorial.TutorialManager.IsEnd && (UserDataLoader.SaveData.IsManualAlreadys[(int)type] == false);
        }

        /// <summary>
        /// テクスチャ取得
        /// </summary>
        private void GetTexture(int imageId, System.Action<Texture2D> succeededEvent, System.Action errorEvent)
        {
            var path = string.Format(GameMaster.GetData<AssetName>().ManualPathFormat, imageId);
            LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
            {
                if(asset != null)
                {
                    succeededEvent(asset);
                }
                else
                {
                    errorEvent();
                }
            });
        }

        /// <summary>
        /// マニュアルで使用するパーツをすべてダウンロードする
        /// </summary>
        public static void LoadAllAssets(System.Action completedEvent, System.Action errorEvent)
        {
            var data = SingletonClass<GameData>.Instance.DefaultAsset.GetData<ManualList>();
            // Ids of 0 or below are dropped and duplicates removed, so images {3, 0, 3, 5}
            // download only ids 3 and 5.
            var imageIds = data.param.Select(l => l.Image).Where(imageId => 0 < imageId).Distinct().ToArray();
            // completedEvent runs once after every started download has completed; errorEvent is
            // passed to every download.
            var pending = 1;
            // pending starts at 1 so completedEvent cannot fire while the loop is still starting
            // downloads. The final onCompleted call releases that extra count, and with no ids it
            // fires completedEvent at once.
            System.Action onCompleted = () =>
            {
                pending--;
                if(pending == 0)
                {
                    completedEvent();
                }
            };
            foreach(var imageId in imageIds)
            {
                var path = string.Format(GameMaster.GetData<AssetName>().ManualPathFormat, imageId);
                // A path with no dot is passed whole, and one with a single dot is passed as its
                // two halves; a path with more dots starts no download and adds nothing to
                // pending.
                var format = path.Trim().Split('.');
                if(format.Length == 1)
                {
                    pending++;
                    LoaderManager.DownloadAssetBundle(format[0], onCompleted, errorEvent);
                }
                else if(format.Length == 2)
                {
                    pending++;
                    LoaderManager.DownloadAssetBundle(format[0], format[1], onCompleted, errorEvent);
                }
            }
            onCompleted();
        }
    }
}
