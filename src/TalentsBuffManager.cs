/*
 * Keeps, for each player id, a map from parameter name to a scale and additive modifier derived
 * from that player's talents. A single scene instance holds this state, survives scene loads and
 * destroys any duplicates; the other public static calls, unlike ConfigureTalentBuffsForPlayer,
 * assume it exists. ConfigureTalentBuffsForPlayer builds a player's map from talent names and
 * level strings. GetAffectedParameterModificators returns a parameter's modifier, creating a
 * neutral one (scale 100, additive 0) when none is set. CloneTalentBuffs copies one player's map
 * to another id.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

public class TalentsBuffManager : MonoBehaviour
{
    public List<TalentBuff> talentBuffs;
    public List<TalentBuff> upgradesBuffs;

    private Dictionary<string, Dictionary<string, ParameterModificators>> playersAffectedParameters;

    [Serializable]
    public class AffectedParameter
    {
        public string name;
        public int[] obsScaleLevelFactors;
        public int obsScaleFactor;

        [Obsolete]
        public int scaleFactor;

        public float[] obsAddictiveLevelFactors;

        public float obsAddictiveFactor;

        [Obsolete]
        public float addictiveFactor;
    }

    public class ParameterModificators
    {
        public int scaleFactor;
        public float addictiveFactor;

        public ParameterModificators(int scale, float addictive)
        {
            scaleFactor = scale;
            addictiveFactor = addictive;
        }

        /// <summary>
        /// Level -1 gives the neutral modifier. Other levels index the per-level arrays, clamped to
        /// their ends, so level 7 with a 3-entry array uses the last entry. An empty array leaves
        /// that factor at 0, not 100.
        /// </summary>
        public ParameterModificators(AffectedParameter parameter, int parameterLevel)
        {
            if (parameterLevel == -1)
            {
                scaleFactor = OBS_CONST_HUNDRED;
                addictiveFactor = 0;
                return;
            }
            if (parameter.obsScaleLevelFactors.Length > 0)
                scaleFactor = parameter.obsScaleLevelFactors[Mathf.Clamp(parameterLevel, 0, parameter.obsScaleLevelFactors.Length - 1)];
            if (parameter.obsAddictiveLevelFactors.Length > 0)
                addictiveFactor = parameter.obsAddictiveLevelFactors[Mathf.Clamp(parameterLevel, 0, parameter.obsAddictiveLevelFactors.Length - 1)];
        }
    }

    [Serializable]
    public class TalentBuff
    {
        public string talentName;
        public string buttonName;
        public List<AffectedParameter> affectedParameters;
    }

    private static TalentsBuffManager sharedInstance = null;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Awake()
    {
        // Singleton
        if (sharedInstance == this)
            return;
        // Only the first instance builds the player map, and any later one destroys its own
        // object.
        if (sharedInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        playersAffectedParameters = new Dictionary<string, Dictionary<string, ParameterModificators>>();

        sharedInstance = this;
    }

    public static void ConfigureTalentBuffsForPlayer(string[] talentsList, string[] talentsLevels, string playerPlayFabId = "")
    {
        if (sharedInstance == null)
            return;
        Dictionary<string, ParameterModificators> parametersMods = new Dictionary<string, ParameterModificators>();
        // Reconfiguring a player replaces the whole map, so parameters from earlier talents are
        // dropped.
        sharedInstance.playersAffectedParameters[playerPlayFabId] = parametersMods;

        int index = 0;
        foreach (string talent in talentsList)
        {
            // Talents are matched by buttonName in upgradesBuffs; unknown names are skipped but
            // still advance the index.
            TalentBuff talentBuff = GetTalentBuffWithName(talent);
            if (talentBuff != null && talentBuff.affectedParameters != null)
            {
                // Levels pair with talents by position, so talents [A,B] with levels ["2"] give B
                // level -1.
                int talentLevel = GetTalentLevel(index, talentsLevels);
                // When two talents affect the same parameter, the later one overwrites the
                // earlier.
                foreach (AffectedParameter parameter in talentBuff.affectedParameters)
                    parametersMods[parameter.name] = new ParameterModificators(parameter, talentLevel);
            }
            ++index;
        }
    }

    public static ParameterModificators GetAffectedParameterModificators(string parameterName, string playerPlayFabId)
    {
        if (!sharedInstance.playersAffectedParameters.ContainsKey(playerPlayFabId))
            sharedInstance.playersAffectedParameters[playerPlayFabId] = new Dictionary<string, ParameterModificators>();
        Dictionary<string, ParameterModificators> affectedParameters = sharedInstance.playersAffectedParameters[playerPlayFabId];
        if (affectedParameters.ContainsKey(parameterName))
            return affectedParameters[parameterName];
        // The default is stored, so later calls return the same object and changes made to it
        // persist.
        return affectedParameters[parameterName] = new ParameterModificators(OBS_CONST_HUNDRED, 0);
    }

    public static void CloneTalentBuffs(string initialPlayerPlayFabId, string newPlayerPlayFabId)
    {
        // The source id must already be present, since the dictionary indexer throws otherwise.
        Dictionary<string, ParameterModificators> initialPlayerParameters = sharedInstance.playersAffectedParameters[initialPlayerPlayFabId];
        Dictionary<string, ParameterModificators> newPlayerParameters = new Dictionary<string, ParameterModificators>();
        if (initialPlayerParameters != null)
        {
            foreach (string name in initialPlayerParameters.Keys)
            {
                ParameterModificators param = initialPlayerParameters[name];
                // The copies are new objects, so later changes to one player's modifiers don't
                // affect the other.
                newPlayerParameters[name] = new ParameterModificators(param.scaleFactor, param.addictiveFactor);
            }
        }
        sharedInstance.playersAffectedParameters[newPlayerPlayFabId] = newPlayerParameters;
    }

    public static void ClearAllAffectedParameters()
    {
        sharedInstance.playersAffectedParameters.Clear();
    }

    private static TalentBuff GetTalentBuffWithName(string name)
    {
        foreach (TalentBuff talentBuff in sharedInstance.upgradesBuffs)
        {
            if (talentBuff.buttonName.Equals(name))
                return talentBuff;
        }
        return null;
    }
    
    /// <summary>
    /// Missing or unparsable entries give -1, which ParameterModificators turns into the neutral
    /// modifier.
    /// </summary>
    private static int GetTalentLevel(int index, string[] talentsLevels)
    {
        if (index >= talentsLevels.Length)
            return -1;

        try
        {
            return int.Parse(talentsLevels[index]);
        }
        catch
        {
            return -1;
        }
    }

    private static int OBS_CONST_HUNDRED = 100;
}
