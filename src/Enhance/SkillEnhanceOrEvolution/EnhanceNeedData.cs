/*
 * Holds what a card needs for skill enhancement or evolution: the required FP and materials with
 * owned and needed counts. The two Set overloads perform the same copy, one from each response's
 * material type, into EnhanceMaterial entries and replace any earlier list.
 */
namespace Enhance.SkillEnhanceOrEvolution
{
    /// <summary>
    /// カード強化時の必要な情報
    /// </summary>
    public class EnhanceNeedData
    {
        public int needFp;              // 必要経験値
        public EnhanceMaterial[] materials; // 素材リスト

        /// <summary>
        /// Leaves materials null until one of the Set overloads runs.
        /// </summary>
        public EnhanceNeedData()
        {

        }
        public void Set(int needFp, NwDataCardEnhanceSkillInfo.OutParameter.EnhanceCardData.Material[] materials)
        {
            this.needFp = needFp;

            var materialNum = materials.Length;

            // A new array is made on each call, so a second Set drops the previous materials. An
            // empty input gives an empty array, not null.
            this.materials = new EnhanceMaterial[materialNum];
            for (var i = 0; i < materialNum; i++)
            {
                this.materials[i] = new EnhanceMaterial(
                    materials[i].material_id,
                    materials[i].material_name,
                    materials[i].possession_count,
                    materials[i].need_count);
            }
        }

        /// <summary>
        /// Same copy as the overload above, for the evolution response's material type.
        /// </summary>
        public void Set(int needFp, NwDataCardEvolutionInfo.OutParameter.EvolutionCardData.Material[] materials)
        {
            this.needFp = needFp;

            var materialNum = materials.Length;

            this.materials = new EnhanceMaterial[materialNum];
            for (var i = 0; i < materialNum; i++)
            {
                this.materials[i] = new EnhanceMaterial(
                    materials[i].material_id,
                    materials[i].material_name,
                    materials[i].possession_count,
                    materials[i].need_count);
            }
        }

        /// <summary>
        /// 強化素材
        /// </summary>
        public class EnhanceMaterial
        {
            /// <summary>
            /// 素材のアイテムID
            /// </summary>
            public int materialId;

            /// <summary>
            /// 素材名
            /// </summary>
            public string materialName;

            /// <summary>
            /// 現在の素材所持数
            /// </summary>
            public int possessionCount;

            /// <summary>
            /// 必要な素材数
            /// </summary>
            public int needCount;

            /// <summary>
            /// 素材が足りているか
            /// </summary>
            public bool HasEnough { get { return this.needCount <= this.possessionCount; } }

            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="materialId"></param>
            /// <param name="materialName"></param>
            /// <param name="possessionCount"></param>
            /// <param name="needCount"></param>
            public EnhanceMaterial(int materialId, string materialName, int possessionCount, int needCount)
            {
                // Values are stored as given. HasEnough is then true for needCount 3 with
                // possessionCount 3 and false with possessionCount 2.
                this.materialId = materialId;
                this.materialName = materialName;
                this.possessionCount = possessionCount;
                this.needCount = needCount;
            }
        }
    }
}
