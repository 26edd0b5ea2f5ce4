/*
 * Holds one card's detail data: ID, experience for the next level, skill name and text, a code ID
 * and code, a voice flag, and what its next evolution step needs. Each Set overload takes one of
 * five network response types, copies the plain fields, and turns that response's evolution block
 * into an Evolution. An Evolution constructor reads the evolution type and, unless it is None,
 * copies every material into a new EvolutionMaterial. The copy constructor rebuilds the Evolution
 * and its materials, so a copy shares no Evolution or material objects with its source.
 */
using UnityEngine;

public class CardDetailData
{
    public string CardId { get; private set; }
    public int NextExp { get; private set; }
    public string SkillName { get; private set; }
    public string SkillDescription { get; private set; }
    public int CodeId { get; private set; }
    public string Code { get; private set; }
    /// <summary>
    /// HasVoice and EvolutionData have public setters, unlike the other properties, so callers can
    /// change them after Set without going through an overload.
    /// </summary>
    public bool HasVoice { get; set; }
    public Evolution EvolutionData { get; set; }

    public CardDetailData()
    {
    }

    /// <summary>
    /// The plain fields are copied directly and EvolutionData through Evolution(Evolution).
    /// detailData itself is read without a null check, so it must not be null.
    /// </summary>
    public CardDetailData(CardDetailData detailData)
    {
        CardId = detailData.CardId;
        NextExp = detailData.NextExp;
        SkillName = detailData.SkillName;
        SkillDescription = detailData.SkillDescription;
        CodeId = detailData.CodeId;
        Code = detailData.Code;
        HasVoice = detailData.HasVoice;
        EvolutionData = null == detailData.EvolutionData ? null : new Evolution(detailData.EvolutionData);
    }

    /// <summary>
    /// Only the overload that takes card release list data assigns CodeId and Code. This overload
    /// and the other three leave those two properties at whatever they already held.
    /// </summary>
    public void Set(string cardId, int nextExp = 0, string skillName = null, string skillDescription = null, bool hasVoice = false, NwDataCardDetail.OutParameter.CardData.EvolutionData evolutionData = null)
    {
        CardId = cardId;
        NextExp = nextExp;
        SkillName = skillName;
        SkillDescription = skillDescription;
        HasVoice = hasVoice;
        // A null evolution block leaves EvolutionData null rather than an Evolution of type None,
        // so readers have to test EvolutionData for null as well as checking its type.
        EvolutionData = null == evolutionData ? null : new Evolution(evolutionData);
    }

    public void Set(string cardId, int nextExp = 0, string skillName = null, string skillDescription = null, int codeId = 0, string code = null, bool hasVoice = false, NwDataCardReleaseList.OutParameter.Card.EvolutionData evolutionData = null)
    {
        CardId = cardId;
        NextExp = nextExp;
        SkillName = skillName;
        SkillDescription = skillDescription;
        CodeId = codeId;
        Code = code;
        HasVoice = hasVoice;
        EvolutionData = null == evolutionData ? null : new Evolution(evolutionData);
    }

    public void Set(string cardId, int nextExp = 0, string skillName = null, string skillDescription = null, bool hasVoice = false, NwDataCardCollectionList.OutParameter.Card.EvolutionData evolutionData = null)
    {
        CardId = cardId;
        NextExp = nextExp;
        SkillName = skillName;
        SkillDescription = skillDescription;
        HasVoice = hasVoice;
        EvolutionData = (evolutionData != null) ? new Evolution(evolutionData) : null;
    }

    public void Set(string cardId, int nextExp = 0, string skillName = null, string skillDescription = null, bool hasVoice = false, NwDataGachaPlay.OutParameter.GetCard.EvolutionData evolutionData = null)
    {
        CardId = cardId;
        NextExp = nextExp;
        SkillName = skillName;
        SkillDescription = skillDescription;
        HasVoice = hasVoice;
        EvolutionData = null == evolutionData ? null : new Evolution(evolutionData);
    }

    public void Set(string cardId, int nextExp = 0, string skillName = null, string skillDescription = null, bool hasVoice = false, NwDataPurchasePlayGacha.OutParameter.GetCard.EvolutionData evolutionData = null)
    {
        CardId = cardId;
        NextExp = nextExp;
        SkillName = skillName;
        SkillDescription = skillDescription;
        HasVoice = hasVoice;
        EvolutionData = null == evolutionData ? null : new Evolution(evolutionData);
    }

    /// <summary>
    /// Materials stays null when the type is None, because every constructor except the first
    /// returns before building the array. The first constructor stores the given array reference as
    /// it is.
    /// </summary>
    public class Evolution
    {
        public NextEvolutionType NextEvolutionType { get; private set; }
        public EvolutionMaterial[] Materials { get; private set; }

        /// <summary>
        /// The int is cast with no range check. For example, 2 becomes Evolution, while 7 becomes
        /// an unnamed enum value that counts as not None.
        /// </summary>
        public Evolution(int evolutionType, EvolutionMaterial[] materials)
        {
            NextEvolutionType = (NextEvolutionType)evolutionType;
            Materials = materials;
        }

        /// <summary>
        /// A None source stops the copy before its Materials is read, so a None source whose array
        /// is null copies without error.
        /// </summary>
        public Evolution(Evolution evolutionData)
        {
            NextEvolutionType = evolutionData.NextEvolutionType;
            if (NextEvolutionType == NextEvolutionType.None)
                return;

            // Each entry is rebuilt through the four-value EvolutionMaterial constructor, so the
            // new array holds new objects and does not share entries with the source.
            Materials = new EvolutionMaterial[evolutionData.Materials.Length];
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i] = new EvolutionMaterial(evolutionData.Materials[i].MaterialId, evolutionData.Materials[i].MaterialName,
                                                    evolutionData.Materials[i].PossessionCount, evolutionData.Materials[i].NeedCount);
            }
        }

        /// <summary>
        /// A null block and an explicit next_evolution_type of 0 both produce None with no
        /// materials.
        /// </summary>
        public Evolution(NwDataCardDetail.OutParameter.CardData.EvolutionData evolutionData)
        {
            NextEvolutionType =  (NextEvolutionType)(evolutionData == null ? 0 : evolutionData.next_evolution_type);
            if (NextEvolutionType == NextEvolutionType.None)
                return;

            // For any type other than None, material_list is read for its length, so the response
            // must carry a list in that case. An empty list gives an empty Materials array.
            Materials = new EvolutionMaterial[evolutionData.material_list.Length];
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i] = new EvolutionMaterial(evolutionData.material_list[i].material_id, evolutionData.material_list[i].material_name,
                                                    evolutionData.material_list[i].possession_count, evolutionData.material_list[i].need_count);
            }
        }

        /// <summary>
        /// This is the same mapping as the card detail constructor, applied to card release list
        /// data.
        /// </summary>
        public Evolution(NwDataCardReleaseList.OutParameter.Card.EvolutionData evolutionData)
        {
            NextEvolutionType = (NextEvolutionType)(evolutionData == null ? 0 : evolutionData.next_evolution_type);
            if (NextEvolutionType == NextEvolutionType.None)
                return;

            Materials = new EvolutionMaterial[evolutionData.material_list.Length];
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i] = new EvolutionMaterial(evolutionData.material_list[i].material_id, evolutionData.material_list[i].material_name,
                                                    evolutionData.material_list[i].possession_count, evolutionData.material_list[i].need_count);
            }
        }

        /// <summary>
        /// This is the same mapping, applied to collection list data.
        /// </summary>
        public Evolution(NwDataCardCollectionList.OutParameter.Card.EvolutionData evolutionData)
        {
            NextEvolutionType = (NextEvolutionType)(evolutionData == null ? 0 : evolutionData.next_evolution_type);
            if(NextEvolutionType == NextEvolutionType.None)
                return;
            
            Materials = new EvolutionMaterial[evolutionData.material_list.Length];
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i] = new EvolutionMaterial(evolutionData.material_list[i].material_id, evolutionData.material_list[i].material_name, 
                                                    evolutionData.material_list[i].possession_count, evolutionData.material_list[i].need_count);
            }
        }

        /// <summary>
        /// This is the same mapping, applied to gacha play results.
        /// </summary>
        public Evolution(NwDataGachaPlay.OutParameter.GetCard.EvolutionData evolutionData)
        {
            NextEvolutionType = (NextEvolutionType)(evolutionData == null ? 0 : evolutionData.next_evolution_type);
            if (NextEvolutionType == NextEvolutionType.None)
                return;

            Materials = new EvolutionMaterial[evolutionData.material_list.Length];
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i] = new EvolutionMaterial(evolutionData.material_list[i].material_id, evolutionData.material_list[i].material_name,
                                                    evolutionData.material_list[i].possession_count, evolutionData.material_list[i].need_count);
            }
        }

        /// <summary>
        /// This is the same mapping, applied to the result of a paid gacha play.
        /// </summary>
        public Evolution(NwDataPurchasePlayGacha.OutParameter.GetCard.EvolutionData evolutionData)
        {
            NextEvolutionType = (NextEvolutionType)(evolutionData == null ? 0 : evolutionData.next_evolution_type);
            if (NextEvolutionType == NextEvolutionType.None)
                return;

            Materials = new EvolutionMaterial[evolutionData.material_list.Length];
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i] = new EvolutionMaterial(evolutionData.material_list[i].material_id, evolutionData.material_list[i].material_name,
                                                    evolutionData.material_list[i].possession_count, evolutionData.material_list[i].need_count);
            }
        }

        /// <summary>
        /// Holds one material requirement: its ID, its name, the count owned and the count needed.
        /// The two Set overloads overwrite all four values in place, while the constructors create
        /// a new object.
        /// </summary>
        public class EvolutionMaterial
        {
            public int MaterialId { get; private set; }
            public string MaterialName { get; private set; }
            public int PossessionCount { get; private set; }
            public int NeedCount { get; private set; }

            public EvolutionMaterial(int materialId, string materialName, int possessionCount, int needCount)
            {
                MaterialId = materialId;
                MaterialName = materialName;
                PossessionCount = possessionCount;
                NeedCount = needCount;
            }

            public EvolutionMaterial(EvolutionMaterial materialData)
            {
                MaterialId = materialData.MaterialId;
                MaterialName = materialData.MaterialName;
                PossessionCount = materialData.PossessionCount;
                NeedCount = materialData.NeedCount;
            }

            public void Set(int materialId, string materialName, int possessionCount, int needCount)
            {
                MaterialId = materialId;
                MaterialName = materialName;
                PossessionCount = possessionCount;
                NeedCount = needCount;
            }

            public void Set(EvolutionMaterial materialData)
            {
                MaterialId = materialData.MaterialId;
                MaterialName = materialData.MaterialName;
                PossessionCount = materialData.PossessionCount;
                NeedCount = materialData.NeedCount;
            }
        }
    }

    /// <summary>
    /// The values line up with the integer next_evolution_type read from the responses. 0 means
    /// there is no next step, and it is the only value that makes Evolution skip reading materials.
    /// </summary>
    public enum NextEvolutionType
    {
        None = 0,
        LimitBreak = 1,
        Evolution = 2,
        Personal = 3
    }
}
