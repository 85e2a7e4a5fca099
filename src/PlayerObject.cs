/*
 * Player avatar that steps across the tile map, talks to entities and fades its color toward white
 * as it moves. OnBeginMove starts map movement and points the brain hub two tiles ahead.
 * OnCompleteMovement ends any open interactions, advances the color fade, frees the tile ahead and
 * renames the object after its world coordinates. OnPerformInteractionWith handles entities either
 * by covenant or by a dialogue cinematic, with CompleteInteraction as the cinematic callback.
 * Special powers are kept as flags on the GameMap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerObject : PathingEntity {
    public int movementPerColor;
    public int currentMovementCount;
    public Color startColor;

    public string stat_LeaveHome;
    public string stat_ColorPickup;
    public string stat_TreesJostled = "TreesJostled";
    public string stat_CrittersMet = "CrittersMet";

    private int centre_x;
    private int centre_y;

    public SequentialInput lyreInput;
    public bool inStartZone;
    public bool inEndZone;

    public string anim_FailedToMove;

    /// <summary>
    /// Sets the matching power flag on the map; any other type only refreshes the specials UI. The
    /// map entry is saved straight after either way.
    /// </summary>
    public void GrantPower(SpecialSpawnType powerType) {
        switch(powerType) {
            case SpecialSpawnType.Blue:
                GameMap.GetInstance().hasBlue = true;
                break;
            case SpecialSpawnType.Red:
                GameMap.GetInstance().hasRed = true;
                break;
            case SpecialSpawnType.Yellow:
                GameMap.GetInstance().hasYellow = true;
                break;
            case SpecialSpawnType.Fire:
                GameMap.GetInstance().hasFire = true;
                break;
        }
        CaS_UILayout.GetInstance().ShowSpecials();
        StorageMap.SaveEntryFor(GameMap.GetInstance(), true);
    }

    public bool HasFire() {
        return GameMap.GetInstance().hasFire;
    }

    public bool HasRed() {
        return GameMap.GetInstance().hasRed;
    }

    public bool HasYellow() {
        return GameMap.GetInstance().hasYellow;
    }

    public bool HasBlue() {
        return GameMap.GetInstance().hasBlue;
    }


    public override void OnFromSaveString(string saveString) {
    }

    public override string OnToSaveString() {
        return string.Empty;
    }

    public override void OnEndInteractionWith(TileBoundObject tbo) {
        base.OnEndInteractionWith(tbo);
    }

    public override void OnPerformInteractionWith(TileBoundObject targetObject, Vector2 movementDirection) {
        // Trees bump a statistic but otherwise fall through; only IntelligentPathingEntity targets
        // get the dialogue handling below.
        SceneryObject so = targetObject as SceneryObject;
        if(so != null) {
            if(so.sceneryType == SceneryObject.SceneryType.Scenery_Tree) {
                PlayerStatistics.GetInstance().IncrementValue(stat_TreesJostled, 1);    
            }
        }
        CaS_UILayout.GetInstance().HideBrainHub();
        // Points the brain hub at the adjacent tile in the movement direction, marked as an
        // interaction.
        SetBrainBind(movementDirection, false, true);
        if(targetObject is IntelligentPathingEntity) {
            IntelligentPathingEntity ipe = targetObject as IntelligentPathingEntity;
            if(ipe is Critter) {
                PlayerStatistics.GetInstance().IncrementValue(stat_CrittersMet, 1);    
            }
            if(GameMap.GetInstance().CovenantHasBeenMade()) {
                ipe.HandleCovenantInteraction();
            }
            else {
                Cinematic c = ipe.dialogueCinematic;

                // Switching to a different entity releases the previous one with Go.
                if(lastInteractionTarget != null && lastInteractionTarget != ipe) {
                    if(lastInteractionTarget is IntelligentPathingEntity) {
                        IntelligentPathingEntity l = lastInteractionTarget as IntelligentPathingEntity;
                        l.Go();
                    }
                }


                bool star = ipe.CanReceiveStar();
                // A star is handed over only while the Star score is above zero, and each hand-off
                // lowers that score by one; ReceiveStar gets the reverse of the movement
                // direction.
                if(star) {
                    WorldMap.PickupScoreMappings pm = WorldMap.GetInstance().GetMappingForType(PickupType.Star);
                    if(pm.GetScore() > 0) {
                        ipe.ReceiveStar(movementDirection * -1);
                        pm.IncrementScore(-1);
                    }
                }

                BeginInteractionWith(ipe);
                
                // When there is a dialogue cinematic, the entity is opened and its particles take
                // the flipped entity color; CompleteInteraction runs when the cinematic ends.
                if(c != null) {
                    if(ipe._unwrappableObject != null) {
                        ipe._unwrappableObject.SetParticleColor(ColorUtilities.FlipColor(ipe.GetObjectColor()));
                    }
                    ipe.OpenObject();
                    GameController.GetInstance().BeginCinematic(targetObject, c, GameController.GamePhase.Cinematic, CompleteInteraction);
                }
            }
        }
    }

    public void CompleteInteraction() {
        // Stops any earlier CloseTarget coroutine before a new one can start.
        StopAllCoroutines();
        TileBoundObject cit = currentInteractionTarget;
        if(cit is Critter) {
            // Critter meetings are also counted under the critter's object name as the statistic
            // key.
            PlayerStatistics.GetInstance().IncrementValue(cit.name, 1);    
        }
        if(cit._unwrappableObject != null) {
            StartCoroutine(CloseTarget(cit));
        }
        else {
            EndInteractionWith(currentInteractionTarget);
            // The target is reassigned after ending the interaction, so OnCompleteMovement later
            // handles it as lastInteractionTarget.
            currentInteractionTarget = cit;
        }
    }

    private IEnumerator CloseTarget(TileBoundObject tbo) {
        // Waits frame by frame until the unwrappable object reports Open, so closing never starts
        // before the opening has finished.
        while(tbo._unwrappableObject.currentState != UnwrappableObject.UnwrapState.Open) {
            yield return new WaitForEndOfFrame();
        }
        tbo.CloseObject();
        EndInteractionWith(currentInteractionTarget);
        currentInteractionTarget = tbo;
    }

    public override void OnReceiveInteractWith(TileBoundObject obj, Vector2 movementDirection) {
        
    }

    public override void OnInitialize() {
        base.OnInitialize();
    }
    public override void OnBindToTile(GameTile tile) {
        InteractWithScenery();
        WorldNode wn = gameMap.GetNodeForGameCoord(tile.x, tile.y);
        // A buried pickup is dug up only when the player's color is not approximately greyscale.
        // It is removed from the node first, so it spawns only once.
        if(wn.HasBuriedObject() && !ColorUtilities.IsApproximatelyGreyscale(GetObjectColor())) {
            int pickupIdx = wn.buriedObject;
            wn.RemoveBuriedObject();
            gameMap.SpawnPickupObject(pickupIdx, tile.x, tile.y);
        }
        // Keeps only the yaw, so the player stands upright after binding.
        Vector3 currentAngles = boundTransform.localEulerAngles;
        currentAngles.x = 0.0f;
        currentAngles.z = 0.0f;
        boundTransform.localEulerAngles = currentAngles;
    }

    public override void OnUnboundFromTile(GameTile tile) {
    }

    public override void OnRemoveFromWorld() {
    }

    public override void OnSetPosition(Vector3 position, Vector3 normal) {
        // Position updates are ignored while the parent tile is in transit.
        if(parentTile != null && parentTile.IsInTransit()) {
            return;
        }
        boundTransform.position = position;
        SetUpNormal(normal);
    }

    public override void OnAddToWorld() {
        // The lyre input is found among the children; OnCompleteMovement clears it after every
        // step.
        lyreInput = GetComponentInChildren<SequentialInput>();
        base.OnAddToWorld();
        // With no object color yet, the fade starts from the first default color.
        if(objectColor == null || objectColor.Length == 0) {
            startColor = colorableEntity.defaultColors[0];
        }
        else {
            startColor = GetObjectColor(0);
        }
    }

    public override void OnBeginMove(Vector2 movementDirection) {
        SetBrainBind(movementDirection, true, false);
        gameMap.BeginMovement(movementDirection, walkSpeed);
    }

    public void SetBrainBind(Vector2 movementDirection, bool inMotion, bool interaction) {
        int x, y;
        // Steps one tile from the parent tile; while moving, a second step puts the target two
        // tiles away.
        GameMap.GetInstance().DirectionToGameCoordinates(movementDirection, parentTile.x, parentTile.y, out x, out y);
        if(inMotion) {
            GameMap.GetInstance().DirectionToGameCoordinates(movementDirection, x, y, out x, out y);
        }
        GameTile target = gameMap.GetTileAt(x, y);
        CaS_UILayout.GetInstance().BindBrainHubTo(target, interaction);
    }

    public override void OnUpdateMovement(float deltaTime, float n) {
        gameMap.UpdateMovement(currentMovementDirection, n);
    }

    public override bool CanColorGround() {
        // Ground can be colored only when the first object color is not approximately greyscale.
        if(ColorUtilities.IsApproximatelyGreyscale(objectColor[0])) {
            return false;
        }
        return true;
    }

    public override void OnCompleteMovement() {
        lyreInput.ClearInput();
        SetBrainBind(currentMovementDirection, false, false);
        inStartZone = worldMap.IsPointInStartZone(world_x, world_y);
        if(!inStartZone) {
            // Set once the player completes a step outside the start zone.
            PlayerStatistics.GetInstance().SetValue(stat_LeaveHome, 1);
        }
        // The previous target is released first; then the current target becomes the previous one
        // and is released as well.
        if(lastInteractionTarget != null) {
            if(lastInteractionTarget is IntelligentPathingEntity) {
                IntelligentPathingEntity ipe = lastInteractionTarget as IntelligentPathingEntity;
                ipe.Go(); 
            }
            EndInteractionWith(lastInteractionTarget);
        }
        if(currentInteractionTarget != null) {
            lastInteractionTarget = currentInteractionTarget;
            if(lastInteractionTarget is IntelligentPathingEntity) {
                IntelligentPathingEntity ipe = lastInteractionTarget as IntelligentPathingEntity;
                ipe.Go();
            }
            EndInteractionWith(lastInteractionTarget);              
        }
        currentMovementCount++;
        // Fades from startColor toward white by the share of allowed moves used. With
        // movementPerColor 4, steps 1 to 3 use t = 0.25, 0.5 and 0.75. From step 4 on, the color
        // stays at the last blend until a color pickup resets the count.
        if(currentMovementCount < movementPerColor) {
            float t = (float)currentMovementCount / movementPerColor;
            Color start = startColor;
            Color end = Color.white;
            Color toUse = Color.Lerp(start, end, t);
            ColorObject(new Color[] { toUse }, false, true);
        }
       
        int x, y;
        // x, y is the tile ahead of the parent tile; it is freed when valid, and the same
        // coordinates give the object its new name below.
        gameMap.DirectionToGameCoordinates(currentMovementDirection, parentTile.x, parentTile.y, out x, out y);
        if(gameMap.GameCoordinatesAreValid(x, y)) {
            GameTile t = gameMap.GetTileAt(x, y);
            t.FreeTile();
        }
        gameMap.CompleteMovement(currentMovementDirection);


        int w_x = 0, w_y = 0;
        gameMap.MapToWorldCoordinates(x, y, out w_x, out w_y);
        name = w_x + "_" + w_y;
    }

    public override void ReplacedObject(TileBoundObject tbo) {
        // Picking up a color restarts the fade from the new color and counts the pickup.
        if(tbo is ColorPickup) {
            currentMovementCount = 0;
            startColor = GetObjectColor();
            PlayerStatistics.GetInstance().IncrementValue(stat_ColorPickup, 1);    
        }
    }

    public override void OnFailedToMove(int g_x, int g_y, Vector2 movementDirection) {
        animationTarget.animation.Play(anim_FailedToMove);
    }

    public override bool CanInteract(TileBoundObject tbo) {
        return false;
    }

    public override void OnUpdateObject(float deltaTime) {

    }

    public bool CanMove() {
        return !isMoving && !IsActing();
    }

    public override void OnReplaceWith(TileBoundObject tbo) {
    }
}
