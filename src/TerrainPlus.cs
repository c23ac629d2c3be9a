/*
 * Lets a Unity terrain be cratered, mined and procedurally generated at runtime, and turns the
 * texture weight it removes into spawned pickups. Awake caches heightmap and alphamap sizes and,
 * in debug builds, snapshots heights and alphamaps so OnApplicationQuit can write them back. If
 * generateTerrain is set, it then builds a diamond-square heightmap and paints circular deposits
 * into alpha layers 2 and 3. DestroyTerrain lowers heights in a bowl and clears a square of
 * alphamap texels; MineTerrain clears a single texel. Both sum the removed layer weights and pass
 * them to SpawnOres, with layers read as 0 stone, 1 deep rock, 2 ore, 3 uranium.
 */
using UnityEngine;

public class TerrainPlus : MonoBehaviour
{
	public bool generateTerrain;
	Terrain myTerrain;
	Transform myTrans;
	int hmWidth;
	int hmHeight;
	int amWidth;
	int amHeight;
	/// <summary>
	/// Count of splat layers; GenerateOres writes layers 2 and 3, so it needs at least four.
	/// </summary>
	int alphaLayers;

	/// <summary>
	/// Heights and alphamaps as they were in Awake, taken before any generation, written back on
	/// quit in debug builds only.
	/// </summary>
	float[,] hmBackup;
	float[,,] alphaBackup;

	/// <summary>
	/// Multiplier applied to the diamond-square noise range after each pass, e.g. 1.0, 0.55,
	/// 0.3025; lower values give smoother terrain.
	/// </summary>
	public static float diamondSquareDelta = 0.55f;

	/// <summary>
	/// Deposit counts use int Random.Range, whose upper bound is excluded, so 20 to 29 ore
	/// deposits; the size fields are radii in alphamap texels before OreDeposit squares them.
	/// </summary>
	public static int minOre = 20;
	public static int maxOre = 30;

	public static int minUran = 10;
	public static int maxUran = 20;

	public static int minOreSize = 10;
	public static int maxOreSize = 20;

	public static int minUranSize = 5;
	public static int maxUranSize = 15;

	void OnEnable ()
	{

	}
	void Awake ()
	{
		myTerrain = GetComponent<Terrain>();
		if (myTerrain == null)
		{
			Debug.LogError("TerrainPlus requires terrain!", this);
		}
		myTrans = transform;
		hmWidth = myTerrain.terrainData.heightmapWidth;
		hmHeight = myTerrain.terrainData.heightmapHeight;

		amWidth = myTerrain.terrainData.alphamapHeight;
		amHeight = myTerrain.terrainData.alphamapWidth;
		alphaLayers = myTerrain.terrainData.alphamapLayers;

		if (Debug.isDebugBuild)
		{
			hmBackup = myTerrain.terrainData.GetHeights(0, 0, hmWidth, hmHeight);
			alphaBackup = myTerrain.terrainData.GetAlphamaps(0, 0, amWidth, amHeight);
		}
		// Generation runs after the snapshot, so quitting restores the pre-generation state.
		if (generateTerrain)
		{
			GenerateTerrain();
		}
	}
	void OnApplicationQuit ()
	{
		if (Debug.isDebugBuild)
		{
			myTerrain.terrainData.SetHeights(0, 0, hmBackup);
			myTerrain.terrainData.SetAlphamaps(0, 0, alphaBackup);
		}
	}
	public void DestroyTerrain (Vector3 pos, float craterSizeInMeters)
	{
		DeformTerrain(pos, craterSizeInMeters);
		// The texture pass gets 1.5 times the crater size, so the cleared area reaches beyond the
		// lowered bowl.
		TextureDeformation(pos, craterSizeInMeters * 1.5f);
	}
	public void MineTerrain (Vector3 pos)
	{
		// Coordinates are truncated to whole texels and not clamped, so the position must lie over
		// the terrain.
		Vector3 modifyPos = GetTerrainPos(pos, amWidth, amHeight);

		float[,,] samples = myTerrain.terrainData.GetAlphamaps((int)modifyPos.x, (int)modifyPos.z, 1, 1);

		float uraniumAmm = 0f;
		float oreAmm = 0f;
		bool modified = false;

		// Stone is cleared and counts as ore about one time in ten, deep rock becomes full weight,
		// and ore and uranium are summed and cleared.
		for (int layer = 0; layer < alphaLayers; layer++)
		{
			float sample = samples[0, 0, layer];
			switch (layer)
			{
				case 0:
					if (sample > 0)
					{
						if (Random.Range(0f, 1f) > 0.9f)
						{
							oreAmm += sample;
						}
						samples[0, 0, layer] = 0f;
						modified = true;
					}
					break;
				case 1:
					// Setting deep rock does not mark the texel modified, so an already mined
					// texel writes nothing and spawns no pickups.
					samples[0, 0, layer] = 1;
					break;
				case 2:
					if (sample > 0)
					{
						modified = true;
						oreAmm += sample;
						samples[0, 0, layer] = 0f;
					}
					break;
				case 3:
					if (sample > 0)
					{
						modified = true;
						uraniumAmm += sample;
						samples[0, 0, layer] = 0f;
					}
					break;
			}
		}
		if (modified)
		{
			myTerrain.terrainData.SetAlphamaps((int)modifyPos.x, (int)modifyPos.z, samples);
			SpawnOres(pos, uraniumAmm, oreAmm);
		}
	}
	protected void DeformTerrain (Vector3 pos, float craterSizeInMeters)
	{
		Vector3 modifyPos = GetTerrainPos(pos, hmWidth, hmHeight);

		// Converts the diameter from meters to heightmap samples, e.g. 513 samples over 1000 m is
		// 0.513 per meter, so a 20 m crater spans (int)10.26 = 10 samples.
		int width = (int)(craterSizeInMeters * (hmWidth / myTerrain.terrainData.size.x));
		int height = (int)(craterSizeInMeters * (hmHeight / myTerrain.terrainData.size.z));

		// Top-left corner of the region; clamping it and shrinking width and height keeps the read
		// inside the map, so near an edge the crater is cut off, not shifted.
		int mX = (int)(modifyPos.x - width / 2);
		int mZ = (int)(modifyPos.z - height / 2);

		mX = Mathf.Clamp(mX, 0, hmWidth);
		mZ = Mathf.Clamp(mZ, 0, hmHeight);

		if (width + mX > hmWidth)
		{
			width = hmWidth - mX;
		}
		if (height + mZ > hmHeight)
		{
			height = hmHeight - mZ;
		}

		float[,] samples = myTerrain.terrainData.GetHeights(mX, mZ, width, height);

		float cX, cZ, cDist;
		float newHeight;

		// Depth is two thirds of the diameter in meters, normalized by terrain height, e.g. a 30 m
		// crater on 600 m tall terrain gives 20 / 600 = 0.033.
		float craterHeight = ((craterSizeInMeters / 3) * 2) / myTerrain.terrainData.size.y;

		for (int j = 0; j < height; j++)
		{
			for (int i = 0; i < width; i++)
			{
				// Offset of this sample from the region centre, converted back to meters.
				cX = (i - (width / 2)) / (hmWidth / myTerrain.terrainData.size.x);
				cZ = (j - (height / 2)) / (hmHeight / myTerrain.terrainData.size.z);

				cDist = Mathf.Abs(Mathf.Sqrt((cX * cX) + (cZ * cZ)));

				if (cDist < craterSizeInMeters / 2)
				{
					// Falloff is 1 at the centre and 0 at the rim, plus 0.1 and up to 0.1 of
					// noise, e.g. halfway out gives 0.6 to 0.7 of craterHeight.
					newHeight = ((craterSizeInMeters / 2) - cDist) / (craterSizeInMeters / 2);
					newHeight += 0.1f;
					newHeight += (Random.value * 0.1f);
					newHeight = Mathf.Clamp(newHeight, 0, 1);

					// Arrays from GetHeights are indexed [row, column], so j (z) comes first.
					samples[j, i] = Mathf.Clamp(samples[j, i] - (craterHeight * newHeight), 0, 1);
				}
			}
		}
		// Writes the whole square back; samples outside the circle keep the values just read.
		myTerrain.terrainData.SetHeights(mX, mZ, samples);
	}

	protected void TextureDeformation (Vector3 pos, float craterSizeInMeters)
	{
		//Ugly af, but need speed.
		Vector3 modifyPos = GetTerrainPos(pos, amWidth, amHeight);
		// Same region sizing and edge clipping as DeformTerrain, but in alphamap texels.
		int width = (int)(craterSizeInMeters * (amWidth / myTerrain.terrainData.size.x));
		int height = (int)(craterSizeInMeters * (amHeight / myTerrain.terrainData.size.z));

		int mX = (int)(modifyPos.x - width / 2);
		int mZ = (int)(modifyPos.z - height / 2);

		mX = Mathf.Clamp(mX, 0, amWidth);
		mZ = Mathf.Clamp(mZ, 0, amHeight);

		if (width + mX > amWidth)
		{
			width = amWidth - mX;
		}
		if (height + mZ > amHeight)
		{
			height = amHeight - mZ;
		}

		float[,,] samples = myTerrain.terrainData.GetAlphamaps(mX, mZ, width, height);

		float cX, cZ, cDist;
		float uraniumAmm = 0f;
		float oreAmm = 0f;

		for (int j = 0; j < height; j++)
		{
			for (int i = 0; i < width; i++)
			{
				cX = (i - (width / 2)) / (amWidth / myTerrain.terrainData.size.x);
				cZ = (j - (height / 2)) / (amHeight / myTerrain.terrainData.size.z);

				cDist = Mathf.Abs(Mathf.Sqrt((cX * cX) + (cZ * cZ)));
				// Only texels closer than craterSizeInMeters to the centre of the sampled square
				// are cleared.
				if (cDist < craterSizeInMeters)
				{
					for (int layer = 0; layer < alphaLayers; layer++)
					{
						switch (layer)
						{
							case 0:	//Stone
								if (Random.Range(0f, 1f) > 0.9f)
								{
									oreAmm += samples[j, i, layer];
								}
								samples[j, i, layer] = 0f;
								break;
							case 1: //Deep rock
								samples[j, i, layer] = 1;
								break;
							case 2: //ore
								oreAmm += samples[j, i, layer];
								samples[j, i, layer] = 0f;
								break;
							case 3: //uranium
								uraniumAmm += samples[j, i, layer];
								samples[j, i, layer] = 0f;
								break;
						}
					}
				}
			}
		}
		// Pickups spawn at the impact point before the cleared texels are written back.
		SpawnOres(pos, uraniumAmm, oreAmm);
		myTerrain.terrainData.SetAlphamaps(mX, mZ, samples);
	}

	void SpawnOres (Vector3 pos, float uranium, float ore)
	{
		// Summed weights are scaled by 10 and truncated, e.g. 3.47 ore becomes 34; anything under
		// 0.1 becomes 0 and SpawnOre spawns nothing.
		int uranAmm = (int)(uranium * 10);
		int oreAmm = (int)(ore * 10);

		SpawnOre(pos, "Uranium", uranAmm);
		SpawnOre(pos, "Ore", oreAmm);
	}
	void SpawnOre (Vector3 pos, string id, int ammount)
	{
		if (ammount <= 0)
		{
			return;
		}
		// Start point lies within 5 m of pos and 5 m up; the launch is 20 m/s upward with integer
		// sideways speeds from -5 to 4.
		Vector3 spawnPos = pos + Random.insideUnitSphere * 5f;
		spawnPos.y += 5;
		Pickup ore = SpawnManager.Spawn(id, spawnPos) as Pickup;
		ore.rigidbody.velocity = new Vector3(Random.Range(-5, 5), 20, Random.Range(-5, 5));
		ore.rigidbody.angularVelocity = Random.insideUnitSphere;
		ore.Ammount = ammount;
	}

	/// <summary>
	/// Converts incoming position into texture space.
	/// </summary>
	/// <returns>The terrain position.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	protected Vector3 GetTerrainPos (Vector3 pos, float width, float height)
	{
		// Subtracts the terrain origin and scales by samples per meter, e.g. x = 250 on a 1000 m
		// terrain with width 512 gives 128; y is always 0.
		Vector3 localPos = pos - myTrans.position;
		return new Vector3((width * localPos.x) / myTerrain.terrainData.size.x, 0, (height * localPos.z) / myTerrain.terrainData.size.z);
	}
	
	#region generation
	protected void GenerateTerrain ()
	{
		// Heightmap first, then ores, which replace every alphamap layer.
		GenerateHmap();
		GenerateOres();
	}
	/// <summary>
	/// Generates the heightmap using the Diamond/Square algorithm (http://en.wikipedia.org/wiki/Diamond-square_algorithm)
	/// </summary>
	protected void GenerateHmap ()
	{
		// Existing heights are read only to get an array of the right size.
		float[,] heightMap = myTerrain.terrainData.GetHeights(0, 0, hmWidth, hmHeight);
		int mapWidth = hmWidth;
		int mapHeight = hmHeight;
		float heightRange = 1.0f;
		int stepSize = mapWidth - 1;
		//Random corners

		heightMap[0, 0] = Random.Range(0.2f, 0.8f);
		heightMap[mapWidth - 1, 0] = Random.Range(0.2f, 0.8f);
		heightMap[0, mapHeight - 1] = Random.Range(0.2f, 0.8f);
		heightMap[mapWidth - 1, mapHeight - 1] = Random.Range(0.2f, 0.8f);

		// Step halves from mapWidth - 1 to 2, e.g. 512 down to 2 in nine passes for 513 samples,
		// which hits every sample only on a square 2^n + 1 map.
		for (; stepSize > 1; stepSize >>= 1)
		{
			for (int x = 0; x < mapWidth - 1; x += stepSize)
			{
				for (int y = 0; y < mapHeight - 1; y += stepSize)
				{
					// Diamond step: the square's centre becomes the average of its four corners
					// plus noise.
					int cX = x + (stepSize >> 1);
					int cY = y + (stepSize >> 1);

					Vector2[] points = new Vector2[4]
						{
							new Vector2(x, y),
							new Vector2(x + stepSize, y),
							new Vector2(x, y + stepSize),
							new Vector2(x + stepSize, y + stepSize)
						};

					dsCalculateHeight(heightMap, cX, cY, points, heightRange);
				}
			}

			for (int x = 0; x < mapWidth - 1; x += stepSize)
			{
				for (int y = 0; y < mapHeight - 1; y += stepSize)
				{
					int stepHalf = stepSize >> 1;
					// Square step: each square sets the midpoints of its top and left edges, and
					// neighbouring squares cover the rest.
					int cX = x + stepHalf;
					int cY = y;

					int cX2 = x;
					int cY2 = y + stepHalf;

					Vector2[] points = new Vector2[4]
						{
							new Vector2(cX - stepHalf, cY),
							new Vector2(cX, cY - stepHalf),
							new Vector2(cX + stepHalf, cY),
							new Vector2(cX, cY + stepHalf)
						};
					Vector2[] points2 = new Vector2[4]
						{
							new Vector2(cX2 - stepHalf, cY2),
							new Vector2(cX2, cY2 - stepHalf),
							new Vector2(cX2 + stepHalf, cY2),
							new Vector2(cX2, cY2 + stepHalf)
						};

					dsCalculateHeight(heightMap, cX, cY, points, heightRange);
					dsCalculateHeight(heightMap, cX2, cY2, points2, heightRange);
				}
			}
			heightRange *= diamondSquareDelta;
		}
		myTerrain.terrainData.SetHeights(0, 0, heightMap);
	}
	private void dsCalculateHeight (float[,] heightMap, int Tx, int Ty, Vector2[] points, float heightRange)
	{
		int mapWidth = hmWidth;
		int mapHeight = hmHeight;
		float height = 0;

		for (int i = 0; i < 4; ++i)
		{
			//wrap around:
			if (points[i].x < 0)
				points[i].x += (mapWidth - 1);
			else if (points[i].x > mapWidth)
				points[i].x -= (mapWidth - 1);
			else if (points[i].y < 0)
				points[i].y += (mapHeight - 1);
			else if (points[i].y > mapHeight)
				points[i].y -= (mapHeight - 1);

			// Averages the four neighbours.
			height += heightMap[(int)points[i].x, (int)points[i].y] / 4.0f;
		}
		// Adds uniform noise in plus or minus half the range, e.g. average 0.5 with range 0.55
		// lands between 0.225 and 0.775 before clamping.
		height += Random.value * heightRange - heightRange / 2.0f;

		if (height < 0)
			height = 0;
		else if (height > 1)
			height = 1;

		heightMap[Tx, Ty] = height;

		//wrap around: you basically have to set 3 more parts if you're on an edge. Sucks, but clarity is more important than coding speed (in this case)
		if (Tx == 0)
		{
			// A value on one edge is also written to the opposite edge, keeping both edges equal
			// for the wrap-around reads.
			heightMap[mapWidth - 1, Ty] = height;
		}
		else if (Tx == mapWidth - 1)
		{
			heightMap[0, Ty] = height;
		}
		else if (Ty == 0)
		{
			heightMap[Tx, mapHeight - 1] = height;
		}
		else if (Ty == mapHeight - 1)
		{
			heightMap[Tx, 0] = height;
		}
	}

	/// <summary>
	/// Generates two mineral deposits. Third layer is differential ore, fourth layer is differential uranium.
	/// </summary>
	protected void GenerateOres ()
	{
		// Starts at zero, so layer 1 and any layer above 3 stay zero everywhere after generation.
		float[,,] samples = new float[amHeight, amWidth, alphaLayers];
		// One instance is re-randomized for each deposit.
		OreDeposit oreDep = new OreDeposit();

		int oreAmm = Random.Range(minOre, maxOre);
		// Keeps deposit centres 10 texels from every edge; Paint still clips larger radii.
		int offset = 10;

		for (int i = 0; i < oreAmm; i++)
		{
			oreDep.Randomize(offset, amWidth - offset, offset, amHeight - offset, minOreSize, maxOreSize);
			// Paint adds, so overlapping deposits can sum above 1.
			oreDep.Paint(samples, amWidth, amHeight, 2);
		}

		int uraniumAmm = Random.Range(minUran, maxUran);
		for (int i = 0; i < uraniumAmm; i++)
		{
			oreDep.Randomize(offset, amWidth - offset, offset, amHeight - offset, minUranSize, maxUranSize);
			oreDep.Paint(samples, amWidth, amHeight, 3);
		}
		//normalize the layers
		for (int row = 0; row < amHeight; row++)
		{
			for (int col = 0; col < amWidth; col++)
			{
				float oreVal = samples[row, col, 2];
				float uraniumVal = samples[row, col, 3];

				float coverage = oreVal + uraniumVal;
				// No deposit is pure stone; more than 1 scales ore and uranium to sum to 1, e.g.
				// 0.7 and 0.6 become 0.54 and 0.46; otherwise stone fills the rest.
				if (coverage == 0)
				{
					samples[row, col, 0] = 1;
				}
				else if (coverage > 1)
				{
					oreVal /= coverage;
					uraniumVal /= coverage;

					samples[row, col, 2] = oreVal;
					samples[row, col, 3] = uraniumVal;
				}
				else
				{
					samples[row, col, 0] = 1 - coverage;
				}
			}
		}
		myTerrain.terrainData.SetAlphamaps(0, 0, samples);
	}
	#endregion

	/// <summary>
	/// A circular deposit held as a centre and a squared radius.
	/// </summary>
	protected class OreDeposit
	{
		public int x;
		public int y;
		public int radius;

		public OreDeposit () { }

		public void Randomize (int minX, int maxX, int minY, int maxY, int minRad, int maxRad)
		{
			x = Random.Range(minX, maxX);
			y = Random.Range(minY, maxY);

			radius = Random.Range(minRad, maxRad);
			// Stores the squared radius; GetValue compares squared distances with it, and Paint
			// also uses it as the half-size of its box, e.g. 12 gives 144.
			radius = radius * radius;
		}
		public float GetValue (int onX, int onY)
		{
			// Squared distance; inside half the squared radius gives 1, beyond it 0, and between
			// runs from 0.6 down to 0.2, e.g. radius 100 and dist 75 gives Lerp(1, 0.2, 0.75) =
			// 0.4.
			float dist = (x - onX) * (x - onX) + (y - onY) * (y - onY);
			if (dist > radius)
			{
				return 0;
			}
			else if (dist < radius * 0.5f)
			{
				return 1;
			}
			dist -= radius * 0.5f;
			return Mathf.Lerp(1, 0.2f, (dist / radius) + 0.5f);
		}
		public void Paint (float[,,] alphas, int width, int height, int idx)
		{
			int mY = y - radius;
			int mY2 = y + radius;
			int mX = x - radius;
			int mX2 = x + radius;

			// Clipped to the map; the loops treat the upper bounds as exclusive.
			mY = Mathf.Clamp(mY, 0, height);
			mY2 = Mathf.Clamp(mY2, 0, height);
			mX = Mathf.Clamp(mX, 0, width);
			mX2 = Mathf.Clamp(mX2, 0, width);

			for (int j = mY; j < mY2; j++)
			{
				for (int i = mX; i < mX2; i++)
				{
					alphas[j, i, idx] += GetValue(i, j);
				}
			}
		}
	}
}
