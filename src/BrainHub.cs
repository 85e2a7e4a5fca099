/*
 * Drives a floating label that shows a tile object's name and, optionally, its mood and counters.
 * InitializeHub hides the label, places it at the tile's anchor with its forward axis opposite the
 * camera's, then hands itself to the tile's active object to be filled in through one of the
 * InitializeHubToObject overloads. While the label is active, Update keeps it on the object's
 * brainBind point.
 */
using UnityEngine;

public class BrainHub : MonoBehaviour
{
    #region Labels
    public TextMesh targetName;

    public GameObject tag_Emotion;
    public TextMesh currentEmotion;

    public GameObject tag_Stars;
    public TextMesh starCount;

    public GameObject tag_Colors;
    public TextMesh colorCount;

    public GameObject tag_Squares;
    public TextMesh squareCount;

    public GameObject tag_Interactions;
    public TextMesh interactionCount;
    #endregion

    private GameTile currentBind;
    private TileBoundObject boundObject;

    private Transform boundTransform;

    public void Unbind()
    {
        // Releases the binding through the tile; the fields here keep their values.
        if (currentBind != null)
        {
            currentBind.UnbindBrainHub();
        }
    }

    public void InitializeHub(GameTile tile, TileBoundObject boundObject, bool includeEntities)
    {
        // Caches the transform that UpdatePosition moves, so positioning needs InitializeHub to
        // have run once.
        boundTransform = transform;

        Hide();

        currentBind = tile;

        boundTransform.position = currentBind.brainBindTransform.position;
        boundTransform.forward = GameMap.GetInstance().gameCamera.transform.forward * -1f;

        // Expects the tile to have an active object. With includeEntities false, a PathingEntity
        // leaves the label hidden, but it is still stored as boundObject.
        this.boundObject = tile.GetActiveObject();

        if (!includeEntities && boundObject is PathingEntity)
        {
            Hide();
            return;
        }

        boundObject.BindBrain(this);
    }

    /// <summary>
    /// The name-only form keeps every mood and counter tag hidden.
    /// </summary>
    public void InitializeHubToObject(string targetName)
    {
        gameObject.SetActive(true);

        HideAllTags();

        this.targetName.text = targetName;
    }

    /// <summary>
    /// Runs only while the label is active, because Hide deactivates the game object.
    /// </summary>
    void Update()
    {
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        if (boundObject != null)
        {
            boundTransform.position = boundObject.brainBind.position;
        }
    }

    void HideAllTags()
    {
        this.tag_Colors.SetActive(false);
        this.colorCount.gameObject.SetActive(false);

        this.tag_Stars.SetActive(false);
        this.starCount.gameObject.SetActive(false);

        this.tag_Emotion.SetActive(false);
        this.currentEmotion.gameObject.SetActive(false);

        this.tag_Squares.SetActive(false);
        this.squareCount.gameObject.SetActive(false);

        this.tag_Interactions.SetActive(false);
        this.interactionCount.gameObject.SetActive(false);
    }

    void ShowAllTags()
    {
        this.tag_Colors.SetActive(true);
        this.colorCount.gameObject.SetActive(true);

        this.tag_Stars.SetActive(true);
        this.starCount.gameObject.SetActive(true);

        this.tag_Emotion.SetActive(true);
        this.currentEmotion.gameObject.SetActive(true);

        this.tag_Squares.SetActive(true);
        this.squareCount.gameObject.SetActive(true);

        this.tag_Interactions.SetActive(true);
        this.interactionCount.gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        HideAllTags();
    }

    /// <summary>
    /// The full form shows every tag and writes the counts as plain integers.
    /// </summary>
    public void InitializeHubToObject(string targetName, string currentEmotion, int starCount, int colorCount, int squareCount, int interactionCount)
    {
        gameObject.SetActive(true);
        
        ShowAllTags();

        this.targetName.text = targetName;

        this.currentEmotion.text = currentEmotion;

        this.starCount.text = starCount.ToString();
        this.colorCount.text = colorCount.ToString();
        this.squareCount.text = squareCount.ToString();
        this.interactionCount.text = interactionCount.ToString();
    }
}
