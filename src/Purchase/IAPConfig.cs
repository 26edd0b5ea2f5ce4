/*
 * Keeps, as a Unity asset, two public key strings and separate iOS and Android product lists, each
 * readable through a property.
 */
using UnityEngine;

namespace Purchase
{
    [CreateAssetMenu(menuName = "ScriptableObject/IAPConfig", fileName = "IAPConfig", order = 10001)]
    public class IAPConfig : ScriptableObject
    {
        /// <summary>
        /// Only getters are exposed, so this code cannot change these values at runtime.
        /// </summary>
        [SerializeField]
        private string		publicKey;
        public string PublicKey {get{ return this.publicKey;}}
        
        [SerializeField]
        private string		devPublicKey;
        public string DevPublicKey {get{ return this.devPublicKey;}}
        
        [SerializeField]
        private ProductData[]	iOSProductDatas;
        public ProductData[] IOSProductDatas {get{ return this.iOSProductDatas;}}
        
        [SerializeField]
        private ProductData[]	androidProductDatas;
        public ProductData[] AndroidProductDatas {get{ return this.androidProductDatas;}}
    }
}
