/*
 * Makes a hint that points the player toward one randomly chosen goal. With probability
 * chanceToGiveDirections it picks one of five cases and looks up that goal's prefix and suffix
 * text. It then inserts the compass direction from the recipient's tile to the goal's world point.
 * If the map already marks the goal as held, the hint is cancelled; a cancelled or skipped hint
 * falls back to the standard dialogue entry.
 */
using UnityEngine;
using Dialogue;

public class DirectionGenerator : DialogueGenerator {

	public string prefixKey;
	public string suffixKey;
	public string postVictory_prefixKey;
	public string postVictory_suffixKey;
	
	public string fire_prefixKey;
	public string fire_suffixKey;
	public string blue_prefixKey;
	public string blue_suffixKey;
	public string red_prefixKey;
	public string red_suffixKey;
	public string yellow_prefixKey;
	public string yellow_suffixKey;
	public string victoryStatKey;
	public float chanceToGiveDirections;
	public string standardDialogueKey;

	public override DialogueEntry GenerateDialogueFor (IDialogueRecipient dialogueRecipient)
	{
		// Random.value lies in 0..1, so a chance of 1 always attempts a hint.
		if (UnityEngine.Random.value <= chanceToGiveDirections) {
			Vector2 target = Vector2.zero;
			DialogueEntry prefixDialogue = null;
			DialogueEntry suffixDialogue = null;
			
			// Integer Range excludes the upper bound, giving 0 to 4: blue, red, yellow, fire, or
			// the end point.
			int randomValue = Random.Range(0, 5);
			
			bool canGenerate = true;
			
			switch(randomValue){
			case 0:
				if(GameMap.GetInstance().hasBlue){
					// No reroll happens, so control falls through to the standard entry.
					canGenerate = false;
				}else{
					target = WorldMap.GetInstance().bluePoint;
					prefixDialogue = DialogueManager.GetInstance().GetDialogue(blue_prefixKey);
					suffixDialogue = DialogueManager.GetInstance().GetDialogue(blue_suffixKey);
				}
				break;
			case 1:
				if(GameMap.GetInstance().hasRed){
					canGenerate = false;
				}else{
					target = WorldMap.GetInstance().redPoint;
					prefixDialogue = DialogueManager.GetInstance().GetDialogue(red_prefixKey);
					suffixDialogue = DialogueManager.GetInstance().GetDialogue(red_suffixKey);
				}
				break;
			case 2: 
				if(GameMap.GetInstance().hasYellow){
					canGenerate = false;
				}else{
					target = WorldMap.GetInstance().yellowPoint;
					prefixDialogue = DialogueManager.GetInstance().GetDialogue(yellow_prefixKey);
					suffixDialogue = DialogueManager.GetInstance().GetDialogue(yellow_suffixKey);
				}
				break;
			case 3:
				if(GameMap.GetInstance().hasFire){
					canGenerate = false;
				}else{
					target = WorldMap.GetInstance().firePoint;
					prefixDialogue = DialogueManager.GetInstance().GetDialogue(fire_prefixKey);
					suffixDialogue = DialogueManager.GetInstance().GetDialogue(fire_suffixKey);
				}
				break;
			case 4:
				// Once the victory statistic equals 1, the post-victory texts are used and the
				// target stays at zero.
				if(PlayerStatistics.GetInstance().GetValue(victoryStatKey) == 1){
					target = Vector2.zero;
					prefixDialogue = DialogueManager.GetInstance().GetDialogue(postVictory_prefixKey);
					suffixDialogue = DialogueManager.GetInstance().GetDialogue(postVictory_suffixKey);
				}else{
					target = WorldMap.GetInstance().endPoint;
					prefixDialogue = DialogueManager.GetInstance().GetDialogue(prefixKey);
					suffixDialogue = DialogueManager.GetInstance().GetDialogue(suffixKey);
				}
				break;
			}
			
			if(canGenerate){
				// Placed between prefix and suffix when the recipient is not a TileBoundObject.
				string directionString = "...";
				
				TileBoundObject obj = dialogueRecipient as TileBoundObject; 
				if(obj != null){
					Vector2 position = new Vector2(obj.world_x, obj.world_y);
					CardinalDirection direction = MapUtilities.DirectionBetweenPoints(position, target);
					// The direction name is itself a dialogue key, and that key's text is
					// inserted.
					directionString = DialogueManager.GetInstance().GetDialogue(MapUtilities.DirectionToString(direction)).dialogueEntry;
				}
				
				Debug.LogWarning(randomValue);
				
				// The joined text is written into the prefix entry object, which is then returned.
				prefixDialogue.dialogueEntry = prefixDialogue.dialogueEntry + directionString + suffixDialogue.dialogueEntry;
				
				return prefixDialogue;
			}
		}
		return DialogueManager.GetInstance().GetDialogue(standardDialogueKey);
	}
}
