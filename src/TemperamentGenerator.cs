/*
 * Keeps a count for each configured colour and moves one count from the old colour to the new one
 * whenever a colour is swapped. Colours are matched to the nearest mapping by ColorUtilities
 * distance. It registers with StorageMap under a fixed key and reports itself as saveable.
 */
using UnityEngine;

public class TemperamentGenerator : DialogueGenerator, ISaveable
{
    [System.Serializable]
    public class ColorMapping
    {
        public Color color;
        public string temperamentKey;
        public int colorCount;
    }

    public ColorMapping[] colorMappings;
    public int thresholdBeforeChange;

    public override Dialogue.DialogueEntry GenerateDialogueFor(IDialogueRecipient dialogueRecipient)
    {
        return null;
    }

    #region Temperament Storage
    /// <summary>
    /// Both colours must resolve to a mapping, which needs at least one entry in colorMappings.
    /// There is no floor, so a count can go below zero.
    /// </summary>
    public void SwitchColors(Color exitColor, Color enterColor)
    {
        ColorMapping exit = GetMappingFor(exitColor);
        ColorMapping enter = GetMappingFor(enterColor);

        exit.colorCount--;
        enter.colorCount++;
    }

    public ColorMapping GetMappingFor(Color c)
    {
        float closestDist = float.MaxValue;
        ColorMapping closest = null;
        for (int i = 0; i < colorMappings.Length; i++)
        {
            float dist = ColorUtilities.DifferenceBetween(c, colorMappings[i].color);
            if(dist < closestDist)
            {
                closestDist = dist;
                closest = colorMappings[i];
            }
        }
        return closest;
    }
    #endregion

    #region Storable
    public void Save()
    {
        StorageMap.SaveEntryFor(this);
    }

    public string GetKey()
    {
        return "T_G";
    }

    public void FromSaveString(string saveString)
    {
 
    }

    public string ToSaveString()
    {
        return string.Empty;
    }

    public bool IsSaveable()
    {
        return true;
    }
    #endregion
}
