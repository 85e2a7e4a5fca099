/*
 * Maps any colour to the nearest configured world colour, and through it to a mood string, an
 * entity string, a creature id for the current time of day and replacement object ids. GetInstance
 * finds the single scene instance lazily and builds the exact-colour lookup on first use; OnEnable
 * drops the cached instance and rebuilds. Every lookup first snaps its input to a configured
 * colour with GetClosestColor and then reads the dictionary keyed by that exact colour, so both
 * must come from the same colorMappings array.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldColorMapping : MonoBehaviour
{
    private static WorldColorMapping instance = null;
    private bool isInitialized = false;

    public string prefixKey;
    public string suffixKey;

    [System.Serializable]
    public class CritterMapping
    {
        public TimeOfDay timeOfDay;
        public int critterID;

        /// <summary>
        /// The int is cast straight to TimeOfDay with no range check.
        /// </summary>
        public CritterMapping(int ToD, int critterID)
        {
            this.timeOfDay = (TimeOfDay)ToD;
            this.critterID = critterID;
        }
    }
    #region ColorToWorldMapping
    [System.Serializable]
    public class ColorToWorldMapping
    {
        public Color color;
        public string moodString;
        public string entityString;
        public CritterMapping[] critterTypes;

        public ObjectToObjectMapping[] objectToObjectMappings;
        private Dictionary<int, int> dict_objectToObjectMappings = new Dictionary<int, int>();


        public ColorToWorldMapping(Color c, string moodString, string entityString, CritterMapping[] critters)
        {
            this.color = c;
            this.moodString = moodString;
            this.entityString = entityString;
            this.critterTypes = critters;
        }

        /// <summary>
        /// Sums the absolute RGB differences and ignores alpha: (1,0,0) against (0.5,0.5,0) gives
        /// 0.5 + 0.5 + 0 = 1.
        /// </summary>
        public float CompareTo(Color c)
        {
            float r = Mathf.Abs(c.r - color.r);
            float g = Mathf.Abs(c.g - color.g);
            float b = Mathf.Abs(c.b - color.b);

            return r + g + b;
        }

        /// <summary>
        /// Rebuilds the id lookup so every id in any fromObject points to that entry's toObject.
        /// With fromObject {3,4} and toObject 9, ids 3 and 4 both map to 9. An id listed twice
        /// across entries throws on Add.
        /// </summary>
        public void Initialize()
        {
            if(dict_objectToObjectMappings == null)
            {
                dict_objectToObjectMappings = new Dictionary<int, int>();
            }

            dict_objectToObjectMappings.Clear();
            for (int i = 0; i < objectToObjectMappings.Length; i++)
            {
                for (int j = 0; j < objectToObjectMappings[i].fromObject.Length; j++)
                {
                    dict_objectToObjectMappings.Add(objectToObjectMappings[i].fromObject[j], objectToObjectMappings[i].toObject);
                }
            }
        }

        /// <summary>
        /// Ids with no replacement come back unchanged, so in the example above GetReplaceIDFor(5)
        /// returns 5.
        /// </summary>
        public int GetReplaceIDFor(int id)
        {
            if (dict_objectToObjectMappings.ContainsKey(id))
            {
                return dict_objectToObjectMappings[id];
            }

            return id;
        }
    }
    #endregion

    #region ObjectToObjectMapping
    [System.Serializable]
    public class ObjectToObjectMapping
    {
        public int[] fromObject;
        public int toObject;

        public ObjectToObjectMapping(int[] fromObjects, int toObject)
        {
            this.fromObject = fromObjects;
            this.toObject = toObject;
        }
    }
    #endregion

    public ColorToWorldMapping[] colorMappings;
    private Dictionary<Color, ColorToWorldMapping> dict_colorMappings = new Dictionary<Color, ColorToWorldMapping>();

    public enum ColorStrategy
    {
        Analogous,
        Triad,
        Complementary
    }

    public bool IsInitialized()
    {
        return isInitialized;
    }

    public static void ClearInstance()
    {
        instance = null;
    }

    public static WorldColorMapping GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(WorldColorMapping)) as WorldColorMapping;
        }

        if (!instance.IsInitialized())
        {
            instance.Initialize();
        }

        return instance;
    }

    /// <summary>
    /// Compares moodString by exact, case-sensitive match. The first matching entry wins, and an
    /// unknown mood gives white.
    /// </summary>
    public Color GetColorForMood(string mood)
    {
        for (int i = 0; i < colorMappings.Length; i++)
        {
            if (colorMappings[i].moodString == mood)
            {
                return colorMappings[i].color;
            }
        }

        return Color.white;
    }

    private void OnEnable()
    {
        ClearInstance();
        Initialize();
    }

    public int GetCritterIDFor(Color color, int existing)
    {
        Color c = GetClosestColor(color);
        ColorToWorldMapping mapping = dict_colorMappings[c];

        TimeOfDay tod = TimeSystem.GetInstance().GetTimeOfDay();

        // Array order decides. The first entry whose time matches the current one, or is All,
        // wins, so an All entry placed first hides later time-specific ones. With no match the
        // caller's existing id is kept.
        for (int i = 0; i < mapping.critterTypes.Length; i++)
        {
            if (mapping.critterTypes[i].timeOfDay == tod
                || mapping.critterTypes[i].timeOfDay == TimeOfDay.All)
            {
                return mapping.critterTypes[i].critterID;
            }
        }

        return existing;
    }

    private void Initialize()
    {
        isInitialized = true;

        // Keys are exact Color values, so two entries with the same colour throw on Add.
        dict_colorMappings.Clear();
        for (int i = 0; i < colorMappings.Length; i++)
        {
            colorMappings[i].Initialize();
            dict_colorMappings.Add(colorMappings[i].color, colorMappings[i]);
        }
    }

    /// <summary>
    /// Finds the closest color in the wold to the one provided
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public Color GetClosestColor(Color c)
    {
        // Strict less-than keeps the first of equally close entries. With an empty colorMappings
        // the result stays white, which callers then use as a dictionary key.
        Color closest = Color.white;
        float dist = float.MaxValue;

        for (int i = 0; i < colorMappings.Length; i++)
        {
            float d = ColorUtilities.DifferenceBetween(c, colorMappings[i].color);

            if (d < dist)
            {
                dist = d;
                closest = colorMappings[i].color;
            }
        }

        return closest;
    }

    public int GetReplaceObjectIDForObjectID(Color color, int id)
    {
        Color c = GetClosestColor(color);
        ColorToWorldMapping mapping = dict_colorMappings[c];

        return mapping.GetReplaceIDFor(id);
    }

    public string GetMoodStringForColor(Color c)
    {
        Color closest = GetClosestColor(c);
        ColorToWorldMapping mapping = dict_colorMappings[closest];

        return mapping.moodString;
    }

    /// <summary>
    /// Picks a palette builder from ColorUtilities by strategy; any value outside the enum gives
    /// four copies of c.
    /// </summary>
    public Color[] GetColorsFor(Color c, ColorStrategy strategy, float desaturate, float darken)
    {
        switch (strategy)
        {
            case ColorStrategy.Analogous:
                return ColorUtilities.GetAnalogousColors(c, desaturate, darken);

            case ColorStrategy.Triad:
                return ColorUtilities.GetTriadColors(c, desaturate, darken);

            case ColorStrategy.Complementary:
                return ColorUtilities.GetComplementaryColors(c, desaturate, darken);

            default:
                return new Color[4] { c, c, c, c };
        }
    }

    public string GetEntityStringForColor(Color c)
    {
        Color closest = GetClosestColor(c);
        ColorToWorldMapping mapping = dict_colorMappings[closest];

        return mapping.entityString;
    }
}
