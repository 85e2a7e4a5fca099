/*
 * Grows a patch of grass blades on a tile from a procedural mesh, and lets the patch be reset to
 * the ground and regrow. When added to the world it samples the world color at its tile and builds
 * one triangle per blade. Each blade's apex is a PlantTip that slides from the base up to a random
 * height. OnUpdateObject advances the tips and copies the shared verts array back into the mesh.
 * ResetPlant drops every tip to its base, can spawn a critter or a pickup, and sets random
 * regrowth delays.
 */
using UnityEngine;
using System.Collections.Generic;

public class Plant : TileBoundObject {
    public Material plantMaterial;
    public int minimumGrowths;
    public int maximumGrowths;
    public float minimumPlantWidth;
    public float maximumPlantWidth;
    public float minimumPlantHeight;
    public float maximumPlantHeight;
    public float minimumTimeToGrow;
    public float maximumTimeToGrow;
    public float minimumTimeToRegrow;
    public float maximumTimeToRegrow;
    public float maximumOffset;
    public float colorIntensity = 0.25f;
    public float darkenIntensity = 0.1f;
    public float chanceToSpawn = 0.05f;
    public bool randomiseColor;
    /// <summary>
    /// Pickup indices that ResetPlant may spawn; null or empty turns pickup spawning off.
    /// </summary>
    public int[] spawnIndices = null;

    public string audio_GrassCut;

    private MeshFilter mf;
    private MeshRenderer mr;
    private Mesh m;
    /// <summary>
    /// Working copy of the mesh vertices: PlantTip.Update writes tip positions here, and
    /// UpdatePlantGrowth pushes it back into the mesh.
    /// </summary>
    private Vector3[] verts;
    /// <summary>
    /// Latched true once a growth pass finds no tip still moving, so later frames skip the loop;
    /// ResetPlant clears it.
    /// </summary>
    private bool plantComplete;

    public List<PlantTip> plantTips = new List<PlantTip>();


    [System.Serializable]
    public class PlantTip {
        public int index;
        public Vector3 target;
        public float timeToGrow;
        public Vector3 source;
        public float currentTime;

        public PlantTip(int index, float timeToGrow, Vector3 source, Vector3 target) {
            this.index = index;
            this.target = target;
            this.source = source;
            this.timeToGrow = timeToGrow;
            currentTime = 0.0f;
        }

        /// <summary>
        /// Places the tip by how far through its growth time it is, with t = currentTime /
        /// timeToGrow. Vector3.Lerp clamps t to 0..1, so a negative currentTime keeps the tip at
        /// source, and an overshoot on the last frame lands exactly on target.
        /// </summary>
        public void Update(Vector3[] vertices, float deltaTime) {
            if(IsComplete()) {
                return;
            }
            currentTime += deltaTime;
            float t = currentTime / timeToGrow;
            vertices[index] = Vector3.Lerp(source, target, t);
        }


        public bool IsComplete() {
            // The test is strictly greater, so a tip whose time equals timeToGrow still gets one
            // more Update, which clamps it onto the target.
            return currentTime > timeToGrow;
        }

        public void Reset(float offset) {
            // A negative start time delays regrowth. With offset 3 and timeToGrow 2, the tip stays
            // at its base for 3 seconds and then rises over the next 2.
            currentTime = -offset;
        }

    }

    public static Vector2 bl = new Vector2(0,0), br = new Vector2(1,0);
    public static Vector3 uc = new Vector2(0.5f,1);

    public override void OnCleanObject() {
        base.OnCleanObject();
        // Resets with no delay, no spawning and no sound, then forces every tip to its base
        // position and writes that into the mesh at once.
        ResetPlant(false, true);
        for(int i = 0; i < plantTips.Count; i++) {
            plantTips[i].Update(verts, 0.0f);
        }
        m.vertices = verts;
    }

    private void CreatePlant(Color color) {
        // spawn some plants

        if(plantTips.Count <= 0) {

            mr = gameObject.AddComponent<MeshRenderer>();
            mr.castShadows = false;
            mr.receiveShadows = false;
            mf = gameObject.AddComponent<MeshFilter>();
            mr.material = plantMaterial;
            m = new Mesh();
            mf.mesh = m;

            // Random.Range with ints excludes the maximum, so the count runs from minimumGrowths
            // to maximumGrowths - 1.
            int numPlants = Random.Range(minimumGrowths, maximumGrowths);

            List<Vector3> newVerts = new List<Vector3>(numPlants * 3);
            List<Vector3> normals = new List<Vector3>(numPlants * 3);
            List<Vector2> uvs = new List<Vector2>(numPlants * 3);
            List<int> tris = new List<int>(numPlants);
            List<Color> colors = new List<Color>(numPlants * 3);

            float tileHalf = gameMap.tileSize * 0.5f;
            Vector3 normalPos = new Vector3(-tileHalf,0.0f,tileHalf);
            Vector3 A, B, C, D;

            for(int i = 0; i < numPlants; i++) {
                float plantWidth = Random.Range(minimumPlantWidth, maximumPlantWidth);
                float plantHeight = Random.Range(minimumPlantHeight, maximumPlantHeight);
                // Keeps the whole base of the blade inside the tile, and subtracting tileHalf
                // below centres the tile on the object. With tileSize 2 and width 0.5, plantX lies
                // in 0..1.5, so A.x is -1..0.5 and B.x never passes 1.
                float plantX = Random.Range(0.0f,gameMap.tileSize - plantWidth);
                float plantZ = Random.Range(0.0f,gameMap.tileSize);
                float curveOffset = Random.Range(-maximumOffset,maximumOffset);

                A.x = plantX - tileHalf;
                A.y = 0.0f;
                A.z = plantZ - tileHalf;
                B.x = plantX + plantWidth - tileHalf;
                B.y = 0.0f;
                B.z = plantZ - tileHalf;
                C.x = plantX + (0.5f * plantWidth) - tileHalf;
                C.y = 0.0f;
                C.z = plantZ - tileHalf;
                // The apex is shifted sideways by curveOffset, so grown blades lean.
                D.x = plantX + curveOffset - tileHalf;
                D.y = plantHeight;
                D.z = plantZ - tileHalf;

                // B, A and C all lie at ground height on one line, so each new triangle has no
                // area and stays invisible until its tip grows.
                newVerts.Add(B);
                tris.Add(newVerts.Count - 1);
                uvs.Add(bl);

                newVerts.Add(A);
                tris.Add(newVerts.Count - 1);
                uvs.Add(br);

                newVerts.Add(C);
                tris.Add(newVerts.Count - 1);
                uvs.Add(uc);

                normals.Add(Vector3.forward * -1.0f);
                normals.Add(Vector3.forward * -1.0f);
                normals.Add(Vector3.forward * -1.0f);

                // Both base vertices share c1, and the tip gets the darker c2.
                Color c1 = ColorUtilities.VaryColor(color,colorIntensity,randomiseColor);
                c1 = ColorUtilities.BrightenColor(c1,darkenIntensity);
                Color c2 = ColorUtilities.DarkenColor(c1,darkenIntensity);

                colors.Add(c1);
                colors.Add(c1);
                colors.Add(c2);

                float ttg = Random.Range(minimumTimeToGrow, maximumTimeToGrow);

                // The tip is vertex C, the last one added; it starts at C and grows toward the
                // raised apex D.
                plantTips.Add(new PlantTip(newVerts.Count - 1,
                                        ttg,
                                        C,
                                        D));


            }
            m.vertices = newVerts.ToArray();
            verts = newVerts.ToArray();
            m.uv = uvs.ToArray();
            m.triangles = tris.ToArray();
            m.normals = normals.ToArray();
            m.colors = colors.ToArray();
        }
        else {
            List<Color> colors = new List<Color>();
            while(colors.Count < m.vertices.Length) {
                Color c1 = ColorUtilities.VaryColor(color, colorIntensity, randomiseColor);
                c1 = ColorUtilities.BrightenColor(c1, darkenIntensity);
                Color c2 = ColorUtilities.DarkenColor(c1, darkenIntensity);
                colors.Add(c1);
                colors.Add(c1);
                colors.Add(c2);
            }
            m.colors = colors.ToArray();
        }
    }

    public override void OnColorObject(Color[] colors) {
        // Only the first supplied color is used; each blade gets its own varied shade, with its
        // tip darkened.
        Color[] cs = m.colors;
        Color c1 = colors[0];
        for(int i = 0; i < cs.Length; i += 3) {
            Color temp = ColorUtilities.VaryColor(c1, colorIntensity, randomiseColor);
            temp = ColorUtilities.BrightenColor(temp, darkenIntensity);
            Color final = ColorUtilities.DarkenColor(temp, darkenIntensity);
            cs[i] = temp;
            cs[i + 1] = temp;
            cs[i + 2] = final;
        }
        m.colors = cs;
    }


    public override void OnInitialize() {
    }


    public override bool CanInteract(TileBoundObject tbo) {
        return false;
    }

    public override void OnReceiveInteractWith(TileBoundObject sourceObject, Vector2 movementDirection) {
    }

    public override void OnPerformInteractionWith(TileBoundObject targetObject, Vector2 movementDirection) {
    }

    public override void OnSetPosition(Vector3 position, Vector3 normal) {
        boundTransform.position = position;
        SetUpNormal(normal);
    }

    public override void OnAddToWorld() {
        Color mColor = gameMap.GetWorldColorAt(world_x, world_y);
        CreatePlant(mColor);
    }


    public override void ReplacedObject(TileBoundObject tbo) {
    }


    public override void OnReplaceWith(TileBoundObject tbo) {
    }

    public override void OnBindToTile(GameTile tile) {
        SetPosition(tile.position, tile.normal);
    }

    public override void OnUnboundFromTile(GameTile tile) {
    }

    public override void OnRemoveFromWorld() {
    }

    public void ResetPlant() {
        ResetPlant(true, false);
    }

    /// <summary>
    /// offset adds random regrowth delays and allows the sound; clean skips spawning and sound
    /// entirely.
    /// </summary>
    public void ResetPlant(bool offset, bool clean) {
        if(!clean) {
            WorldNode node = gameMap.GetNodeForGameCoord(parentTile.x, parentTile.y);
            if(node != null) {
                // A node that can spawn a critter takes priority, and the pickup roll happens only
                // when it cannot. With chanceToSpawn 0.05, a pickup appears on about one reset in
                // twenty.
                if(node.canSpawnCritter) {
                    gameMap.SpawnCritterAt(parentTile.x, parentTile.y);
                    node.HasSpawnedCritter();
                }
                else {
                    if(spawnIndices != null && spawnIndices.Length > 0 && Random.value <= chanceToSpawn) {
                        int idx = spawnIndices[Random.Range(0,spawnIndices.Length)];
                        gameMap.SpawnPickupObject(idx, parentTile.x, parentTile.y);
                    }
                }
            }
            if(offset && !string.IsNullOrEmpty(audio_GrassCut)) {
                AudioManager.GetInstance().PlaySoundEffect(audio_GrassCut, true, boundTransform.position);
            }
        }
        plantComplete = false;
        for(int i = 0; i < plantTips.Count; i++) {
            float offsetValue = 0.0f;
            if(offset) {
                offsetValue = Random.Range(minimumTimeToRegrow, maximumTimeToRegrow);
            }
            plantTips[i].Reset(offsetValue);
        }
        // A zero-time pass writes the reset tip positions into the mesh immediately.
        UpdatePlantGrowth(0.0f);
    }

    public override void OnUpdateObject(float deltaTime) {
        if(parentTile.HasBoundObject()) {
            return;
        }
        UpdatePlantGrowth(deltaTime);
    }

    private void UpdatePlantGrowth(float deltaTime) {
        if(plantComplete) {
            return;
        }
        bool update = false;
        for(int i = 0; i < plantTips.Count; i++) {
            if(plantTips[i].IsComplete()) {
                continue;
            }
            plantTips[i].Update(verts, deltaTime);
            update = true;
        }
        if(update) {
            m.vertices = verts;
            // Bounds are recalculated because the tips move upward and Unity culls by the mesh
            // bounds.
            m.RecalculateBounds();
        }
        else {
            plantComplete = true;
        }
    }

    public override void OnFromSaveString(string saveString) {
    }

    /// <summary>
    /// No plant state is saved; the mesh is rebuilt from the world color when the plant is added to
    /// the world.
    /// </summary>
    public override string OnToSaveString() {
        return null;
    }



}
