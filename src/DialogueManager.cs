/*
 * Serves spoken lines for named entities, either from configured text lists or from a
 * DialogueGenerator registered for that name. Progress is tracked in PreviewLabs PlayerPrefs.
 * Initialize builds two name-keyed dictionaries from the inspector arrays, and GetInstance
 * rebuilds them whenever the dialogue dictionary is empty. Incremental lists keep a read position
 * under the entity name plus "_DIALOGUE" and record completion under the name plus
 * "_DIALOGUE_COMPLETED".
 */
using UnityEngine;
using PreviewLabs;
using System.Collections.Generic;

public class DialogueManager : MonoBehaviour
{
    private static DialogueManager instance = null;

    #region DialogueUnit Class
    [System.Serializable]
    public class DialogueUnit
    {
        public enum DialogueType
        {
            Random,
            Incremental
        }

        public string entityName;
        public string[] dialogueEntries;
        public Color dialogueColor;
        public DialogueType dialogueType;

        /// <summary>
        /// An empty list always yields a red "No comment" entry. Random mode can draw any index
        /// from 0 to Length - 1, because the int Random.Range excludes its upper bound.
        /// </summary>
        public Dialogue.DialogueEntry GetDialogueEntry()
        {
            if (dialogueEntries.Length == 0)
            {
                return new Dialogue.DialogueEntry("No comment", Color.red);
            }

            if (dialogueType == DialogueType.Random)
            {
                return new Dialogue.DialogueEntry(dialogueEntries[Random.Range(0, dialogueEntries.Length)], dialogueColor);
            }
            else
            {
                int count = 0;
                string key = entityName + "_DIALOGUE";
                if (PreviewLabs.PlayerPrefs.HasKey(key))
                {
                    count = PreviewLabs.PlayerPrefs.GetInt(key);
                }

                // A stored position past the end, for instance after the list was shortened,
                // restarts at the first entry.
                if(count >= dialogueEntries.Length)
                {
                    count = 0;
                    PreviewLabs.PlayerPrefs.SetInt(key, 0);
                }

                string entry = dialogueEntries[count];

                // Worked case with three entries and a stored 2: entries[2] is returned and count
                // becomes 3. The completed key is then set to 3, and the stored position goes back
                // to 0, so the next call starts over.
                count++;
                if (count >= dialogueEntries.Length)
                {
                    string finishedKey = entityName + "_DIALOGUE_COMPLETED";
                    PreviewLabs.PlayerPrefs.SetInt(finishedKey, count);

                    count = 0;
                }

                PreviewLabs.PlayerPrefs.SetInt(key, count);
                return new Dialogue.DialogueEntry(entry, dialogueColor);
            }
        }
    }
    #endregion

    #region GeneratorMapping
    [System.Serializable]
    public class GeneratorMapping
    {
        public string[] entityNames;
        public DialogueGenerator generator;
    }
    #endregion

    public DialogueUnit[] dialogue;
    public GeneratorMapping[] generatorMappings;

    private Dictionary<string, DialogueGenerator> generatorDictionary = new Dictionary<string, DialogueGenerator>();
    private Dictionary<string, DialogueUnit> dialogueDictionary = new Dictionary<string, DialogueUnit>();

    public List<string> GetAllDialogue()
    {
        List<string> dialogueCache = new List<string>();
        for (int i = 0; i < dialogue.Length; i++)
        {
            for(int j = 0; j < dialogue[i].dialogueEntries.Length; j++)
            {
                dialogueCache.Add(dialogue[i].dialogueEntries[j]);
            }
        }

        return dialogueCache;
    }

    public void ResetDialogue(string entityName)
    {
        string key = entityName + "_DIALOGUE";
        PreviewLabs.PlayerPrefs.SetInt(key, 0);
    }
    public void ResetDialogueCompleted(string entityName)
    {
        string key = entityName + "_DIALOGUE_COMPLETED";
        PreviewLabs.PlayerPrefs.SetInt(key, 0);
    }

    /// <summary>
    /// Return the number of unique dialogue entries for a given entity name.
    /// </summary>
    /// <param name="entityName"></param>
    /// <returns></returns>
    private int GetDialogueCountFor(string entityName)
    {
        int count = 0;

        if(dialogueDictionary.ContainsKey(entityName))
        {
            return dialogueDictionary[entityName].dialogueEntries.Length;
        }

        return count;
    }

    public bool IsDialogueCompleted(string entityName)
    {
        string key = entityName + "_DIALOGUE_COMPLETED";
        // An unknown entity counts as zero entries, so any stored completed key makes it report
        // true. After ResetDialogueCompleted the stored 0 reports true only for such a zero count.
        if (PreviewLabs.PlayerPrefs.HasKey(key))
        {
            int count = GetDialogueCountFor(entityName);
            int prefsCount = PreviewLabs.PlayerPrefs.GetInt(key);

            if (prefsCount >= count)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    private void Awake()
    {
        if (IsInitialized())
            return;

        Initialize();
    }
    public bool IsInitialized()
    {
        // Initialization is judged by the dialogue dictionary alone, so with no dialogue units
        // every GetInstance call rebuilds both dictionaries.
        return dialogueDictionary.Count > 0;
    }

    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Both dictionaries are cleared first so that repeated calls do not collide. A name listed
        // twice across generator mappings, or two units with the same entityName, throws on Add.
        generatorDictionary.Clear();
        dialogueDictionary.Clear();

        for (int i = 0; i < generatorMappings.Length; i++)
        {
            GeneratorMapping map = generatorMappings[i];

            for (int j = 0; j < map.entityNames.Length; j++)
            {
                generatorDictionary.Add(map.entityNames[j], map.generator);
            }
        }

        for (int i = 0; i < dialogue.Length; i++)
        {
            dialogueDictionary.Add(dialogue[i].entityName, dialogue[i]);
        }
    }

    public Dialogue.DialogueEntry GetDialogue(IDialogueRecipient dialogueRecipient)
    {
        string recip = dialogueRecipient.GetRecipientName();

        // A registered generator takes priority. Otherwise the name goes to the list lookup, which
        // is called with no recipient and so never consults a generator.
        if (generatorDictionary.ContainsKey(recip))
        {
            return generatorDictionary[recip].GenerateDialogueFor(dialogueRecipient);
        }

        Debug.Log("Generator\t" + recip);
        return GetDialogue(recip);
    }

    public string GetDialogueEntry(string entityName, out int index)
    {
        if (dialogueDictionary.ContainsKey(entityName))
        {
            DialogueUnit unit = dialogueDictionary[entityName];

            // Expects at least one entry. The chosen index is handed back so a caller can fetch
            // the same line later with the overload that takes an index.
            index = Random.Range(0, unit.dialogueEntries.Length);

            return unit.dialogueEntries[index];
        }
        Debug.Log(entityName);

        index = 0;
        return "Null";
    }

    public string GetDialogueEntry(string entityName, int index)
    {
        if (dialogueDictionary.ContainsKey(entityName))
        {
            DialogueUnit unit = dialogueDictionary[entityName];

            // Larger indices wrap: with five entries, index 7 gives entry 2. The index must not be
            // negative.
            if (index >= unit.dialogueEntries.Length)
            {
                index = index % unit.dialogueEntries.Length;
            }

            return unit.dialogueEntries[index];
        }
        Debug.Log(entityName);
        return "Null";
    }

    public Dialogue.DialogueEntry GetDialogue(string entityName)
    {
        return GetDialogue(entityName, null);
    }

    /// <summary>
    /// Get the next dialogue entry for an entity, or a generated one when a recipient is given.
    /// </summary>
    /// <param name="entityName"></param>
    /// <returns></returns>
    public Dialogue.DialogueEntry GetDialogue(string entityName, IDialogueRecipient dialogueRecipient)
    {
        // Generators are used only when a recipient is supplied. An unknown name comes back as a
        // red entry whose text is the name itself.
        if (dialogueRecipient != null && generatorDictionary.ContainsKey(entityName))
        {
            return generatorDictionary[entityName].GenerateDialogueFor(dialogueRecipient);
        }
        else if (dialogueDictionary.ContainsKey(entityName))
        {
            return dialogueDictionary[entityName].GetDialogueEntry();
        }

        return new Dialogue.DialogueEntry(entityName, Color.red);
    }

    public string AllEntries()
    {
        string entries = string.Empty;
        foreach (string s in dialogueDictionary.Keys)
        {
            entries += s + ", ";
        }

        return entries;
    }

    public string[] GetAllDialogue(string entityName)
    {
        if (dialogueDictionary.ContainsKey(entityName))
        {
            return dialogueDictionary[entityName].dialogueEntries;
        }
        Debug.Log(entityName);
        return new string[1] { "I have no comment at this time." };
    }

    public static void ClearInstance()
    {
        instance = null;
    }

    public static DialogueManager GetInstance()
    {
        // Requires a DialogueManager in the scene; the object found is cached until ClearInstance.
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(DialogueManager)) as DialogueManager;
        }

        if (!instance.IsInitialized())
        {
            instance.Initialize();
        }

        return instance;
    }

    public static string WrapText(string str, int lineLength)
    {
        // At each multiple of lineLength, scans backwards: a space becomes a newline, while a
        // comma, full stop or hyphen keeps its character and gets a newline after it. Positions
        // are fixed multiples, not distances from the last break, and index 0 is never checked.
        // For "hello world foo" with lineLength 8, the scan from index 8 finds the space at 5,
        // giving "hello\nworld foo".
        for (int i = lineLength; i < str.Length; i += lineLength)
        {
            for (int j = i; j > 0; j--)
            {
                if (str[j] == ' ')
                {
                    str = str.Remove(j, 1);
                    str = str.Insert(j, "\n");
                    break;
                }
                else if(str[j] == ',' || str[j] == '.' || str[j] == '-')
                {
                    str = str.Insert(j + 1, "\n");
                    break;
                }
            }
        }

        return str;
    }
}
