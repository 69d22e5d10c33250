/*
 * Builds the level as a row of pillars along x around the main camera. Start applies a random
 * theme, places the player and spawns ten pillars. Update then destroys pillars that fall far
 * behind the camera and adds at most one new pillar per frame ahead of it. Each pillar gets a
 * sequential id, which GameHandler uses for hit streaks, and may carry a gem.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelHandler : MonoBehaviour
{
	public Pillar[] pillarPrefabs;
    public GameObject gemPrefab;

    public Theme currentTheme;

    public bool isTutorialRunning;

    /// <summary>
    /// The gem chance falls from 0.3 toward 0.1 as gems are collected, e.g. 100 of the 200 cap
    /// gives a ratio of 0.5 and a chance of 0.2, and 200 or more gives 0.1.
    /// </summary>
    float       _maxGemSpawnChance = 0.3f;
    float       _minGemSpawnChance = 0.1f;

    int         _gemCollectedAmountMaxPercentage = 200;

	float 		_minGapX = 0.5f;
	float 		_maxGapX = 6f;

	/// <summary>
	/// The x position where the next pillar's left end is placed; each spawn advances it by the
	/// pillar length plus a gap.
	/// </summary>
	float 		_nextPillarX = -1.5f;

	/// <summary>
	/// Used both for removing pillars behind the camera and for spawning ahead of it.
	/// </summary>
	float 		_despawnBoundsX = 50f;

    List<Pillar> _spawnedPillars = new List<Pillar>();

	int 		_nextPIllarId;

    bool        _allowCoins = true;

	/// <summary>
	/// Walks backwards so RemoveAt does not skip the element that slides into the freed index.
	/// </summary>
	void Update()
	{
        //Check if pillars can be removed
        for (int i = _spawnedPillars.Count - 1; i >= 0; i-- )
        {
			Pillar pillar = _spawnedPillars[i];
			
			if (pillar.transform.position.x < GameHandler.instance.mainCamera.transform.position.x - _despawnBoundsX)
			{
				_spawnedPillars.RemoveAt (i);
				Destroy(pillar.gameObject);
			}
        }
		
		// Only one pillar per frame is spawned, so a large camera jump is filled over several
		// frames.
		if (_nextPillarX < GameHandler.instance.mainCamera.transform.position.x + _despawnBoundsX)
		{
			SpawnPillar();
		}
	}

	/// <summary>
	/// Picks a prefab and gap, places the pillar at _nextPillarX, assigns an id, may add a gem, and
	/// advances the spawn position.
	/// </summary>
	void SpawnPillar()
	{
        int index = Random.Range(0, pillarPrefabs.Length);
        float spawnGap = Random.Range(_minGapX, _maxGapX);

        //Ignore random values for the first pillar and force
        //spawn a pillar without any gap
        if (_spawnedPillars.Count < 1)
        {
            // The first pillar always uses prefab 0.
            index = 0;
        }

        if (isTutorialRunning)
        {
            index = 0;
            // The tutorial forces prefab 0 with a fixed gap of 6, the upper end of the random
            // range.
            spawnGap = 6f;
        }

		GameObject newPillarPrefab = (GameObject)Instantiate(pillarPrefabs[index].gameObject, new Vector3 (_nextPillarX, 0f, 0f), Quaternion.identity);
		Pillar pillar = newPillarPrefab.GetComponent<Pillar>();

        _nextPillarX += (pillar.length + spawnGap);
        pillar.id = _nextPIllarId;

        if (_allowCoins)
        {
            float collectRatio = Mathf.Clamp01((float)Gem.TotalGemAmountCollected / (float)_gemCollectedAmountMaxPercentage);
            float spawnRatio = Mathf.Lerp(_maxGemSpawnChance, _minGemSpawnChance, collectRatio);
            // Never spawns a gem on the first two pillars, because more than one pillar must
            // already exist.
            bool shouldSpawnGem = _spawnedPillars.Count > 1 && Random.value <= spawnRatio;

            if (shouldSpawnGem)
            {
                Vector3 offset = new Vector3((pillar.length * 0.5f), Random.Range(2f, 4f), 0f);
                Instantiate(gemPrefab, pillar.transform.position + offset, Quaternion.Euler(-90f, 0f, 0f));
            }
        }

        _nextPIllarId++;

        // Tutorial forcing stops after ids 0 to 7, so with ten pillars spawned in Start it only
        // shapes pillars created there.
        if (_nextPIllarId > 7)
        {
            isTutorialRunning = false;
        }

		_spawnedPillars.Add(pillar);
	}

	/// <summary>
	/// Reuses any object tagged Player, or else instantiates the selected actor and caches its
	/// prefab for screenshots. In both cases it places the player at (0, 5, 0) and adds a Player
	/// component.
	/// </summary>
	void SpawnPlayer()
	{
		GameObject playerObject = GameObject.FindGameObjectWithTag("Player");

		if (playerObject == null)
		{
			Actor selectedActor = ActorHandler.GetSelectedActor();
            
            if (selectedActor == null)
            {
                Debug.LogWarning("No selected actor found..");
                return;
            }

            playerObject = Instantiate<GameObject>(selectedActor.gameObject);
			GameHandler.instance.cachedPlayerPrefab = selectedActor.gameObject;
		}

		playerObject.transform.rotation = Quaternion.identity;        
        playerObject.transform.position = new Vector3(0f, 5f, 0f);
		playerObject.AddComponent<Player>();
	}

	void Start()
	{
        // Gems appear only while some default-locked actor remains.
        _allowCoins = ActorHandler.GetAllDefaultLockedActors().Count > 0;

        GameObject[] themes = Resources.LoadAll<GameObject>("Themes");
        if (themes != null && themes.Length > 0)
        {
            // A random prefab from Themes is picked; when it has no Theme component, nothing is
            // applied and currentTheme stays null.
            currentTheme = themes[Random.Range(0, themes.Length)].GetComponent<Theme>();
            if (currentTheme != null)
            {
                Debug.Log("Current theme: " + currentTheme.name);
                currentTheme.Apply(GameHandler.instance.mainCamera.GetComponent<BackgroundGradient>());
            }
        }
		
		SpawnPlayer();

        for (int i = 0; i < 10; i++)
            SpawnPillar();
	}
}
