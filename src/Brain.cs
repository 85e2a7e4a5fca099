/*
 * Holds four per-object counters fed by pickups, coloured squares and interactions, and saves them
 * as a delimited string. BindToHub stores the object and sends the hub a snapshot of its name,
 * mood and counters; in this class that is the only time the hub receives values.
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public class Brain
{
    public int starsCollected;
    public int colorsCollected;
    public int squaresColored;
    public int objectsInteracted;

    TileBoundObject tbo;

    public void BindToHub(TileBoundObject tbo, BrainHub hub)
    {
        this.tbo = tbo;

        hub.InitializeHubToObject(tbo.objectName, GetCurrentEmotion(), starsCollected, colorsCollected, squaresColored, objectsInteracted);
    }

    public string GetCurrentEmotion()
    {
        // Needs BindToHub to have run first so tbo is set. The mood is the one whose world colour
        // is nearest the object's colour.
        Color color = tbo.GetObjectColor();
        return WorldColorMapping.GetInstance().GetMoodStringForColor(color);
    }

    public void IncrementSquaresColored(int increment)
    {
        squaresColored += increment;
    }

    public void ProcessPickup(PickupObject po)
    {
        if (po == null)
            return;

        if (po.pickupType == PickupType.Color_Orb)
        {
            colorsCollected++;
        }
        else if (po.pickupType == PickupType.Star)
        {
            starsCollected++;
        }
    }

    public void IncrementInteractions()
    {
        objectsInteracted++;
    }

    #region BrainIO

    public string BrainToString(string delimiter)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(starsCollected);
        sb.Append(delimiter);
        sb.Append(colorsCollected);
        sb.Append(delimiter);
        sb.Append(squaresColored);
        sb.Append(delimiter);
        sb.Append(objectsInteracted);

        return sb.ToString();
    }

    public void BrainFromString(string saveString, char delimiter)
    {
        // Fields are read in the order BrainToString writes them, so "2|1|10|3" split on '|'
        // restores 2 stars, 1 colour, 10 squares and 3 interactions. Fewer than four parts throws,
        // and an unparsable part sets its field to 0.
        string[] values = saveString.Split(delimiter);

        int.TryParse(values[0], out starsCollected);
        int.TryParse(values[1], out colorsCollected);
        int.TryParse(values[2], out squaresColored);
        int.TryParse(values[3], out objectsInteracted);
    }

    #endregion
}
