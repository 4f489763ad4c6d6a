/*
 * Builds and animates a path of floor tiles: each tile rises toward the player as they approach,
 * spawns the next tile once when close enough, and later sinks and destroys itself. Start rolls
 * whether the tile carries pickups, picks its material and height level, and updates shared
 * counters on cameraController. Update recomputes the tile's height every frame and spawns the
 * next piece at y = -30 so that it rises into place. startDestroyFloor or rebootDestroyFloor
 * begins a per-frame timer coroutine, and once it expires the flag floorLoseY makes Update sink
 * the tile.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class floorController : MonoBehaviour
{

	/// <summary>
	/// Highest posY reached so far, starting at -100, so a tile can rise but never drops back while
	/// the player walks away.
	/// </summary>
	float oldPosY;
	public float posY;
    GameObject player;
    bool isCreated;

    GameObject floor;
    GameObject pickup;

    public GameObject floorPrefab;
    public GameObject pickupPrefab;
    public GameObject bluePickupPrefab;

    /// <summary>
    /// In Start this is the tile's longer horizontal side, used for pickups. Update overwrites it
    /// with the random length of the piece it spawns, and the destroy timer reads whatever value
    /// was assigned last.
    /// </summary>
    int scale;
    /// <summary>
    /// 0 extends the path forward along z, and 1 or 2 extend it sideways along x.
    /// </summary>
    int direction;

    int rnd;
    int rndAlpha;
    int rndHeight;
    public Material floorAlpha;
    public float floorHeightCurrent;

    /// <summary>
    /// Height the tile sinks from; it is refreshed from the transform on every timer tick until the
    /// sinking starts.
    /// </summary>
    float floorDestroyY;
    bool floorLoseY;

    public bool startedDestroyFloor;

    public float destroyFloorTimer;
    public bool destroyFloorAgree;


    // Use this for initialization
    void Start()
	{
        floorHeightCurrent = 0;
        player = GameObject.FindWithTag("Player");
        isCreated = false;
        oldPosY = -100;

        // A roll of 1 or 2 means normal pickups and 3 (gameStyle 1 only) means a blue pickup. The
        // shared noPickup counter forces a low reroll after enough tiles have passed without one.
        if (cameraController.gameStyle == 0)
        {
            rnd = Random.Range(1, 9);

            if (rnd >= 3)
                cameraController.noPickup++;
            if (cameraController.noPickup++ >= 4)
            {
                rnd = Random.Range(1, 3);
                cameraController.noPickup = 0;
            }
        }
        else
        {
            rnd = Random.Range(1, 11);

            if (rnd >= 4)
                cameraController.noPickup++;
            if (cameraController.noPickup++ >= 6)
            {
                rnd = Random.Range(1, 4);
                cameraController.noPickup = 0;
            }

            rndAlpha = Random.Range(1, 9);
            // Roughly a 1-in-8 chance after 10 steps of using the floorAlpha material. It needs
            // floorAlphaCount below 2, so at most two such tiles come in a row, and any other tile
            // resets the count.
            if(rndAlpha == 1 && this.tag != "noPickup" && cameraController.steps > 10 && cameraController.floorAlphaCount < 2)
            {
                this.gameObject.GetComponent<MeshRenderer>().material = floorAlpha;
                cameraController.floorAlphaCount += 1;
            }
            else
            {
                cameraController.floorAlphaCount = 0;
            }
        }

        // The tile keeps the height level from before the possible raise below, so only later
        // tiles use the new level.
        floorHeightCurrent = cameraController.floorHeight;
        rndHeight = Random.Range(1, 11);
        // A 1-in-10 roll raises the shared level by 0.2, but only once at least 3 tiles have been
        // created since the last raise.
        if(rndHeight == 1 && cameraController.noFloorHeight >= 3)
        {
            cameraController.floorHeight += 0.2f;
            cameraController.noFloorHeight = 0;
        }
        cameraController.noFloorHeight++;



        if (this.tag != "noPickup")
        { 
	        // One pickup per unit along the longer side. Local positions are divided by scale
	        // because the pickup is parented with worldPositionStays false and so inherits the
	        // tile's scaling.
	        if (rnd >= 1 && rnd <= 2)
	        {
	            if (this.transform.localScale.z > this.transform.localScale.x)
	                scale = (int)this.transform.localScale.z;
	            else
	                scale = (int)this.transform.localScale.x;

	            if (this.transform.localScale.z > this.transform.localScale.x)
	            {
	                for(int i = 0; i < scale; i++)
	                {
	                    // scale/2 is integer division. For scale 3 the local z values are -1/3, 0
	                    // and 1/3, which is world offsets -1, 0 and 1. For scale 4 they are -1.5/4
	                    // through 1.5/4, which gives offsets -1.5 to 1.5 and centres each pickup
	                    // on a unit cell.
	                    pickup = Instantiate(pickupPrefab, new Vector3(0, 0.75f, (-(scale / 2) + (scale % 2 == 0 ? 0.5f : 0) + i) / scale), Quaternion.identity);
	                    pickup.transform.SetParent(this.transform, false);
	                    // Inverse scaling cancels the parent's scale so each pickup keeps its
	                    // prefab size.
	                    pickup.transform.localScale = new Vector3(1 / this.transform.localScale.x, 1 / this.transform.localScale.y, 1 / this.transform.localScale.z);
	                    pickup.name = "pickup_" + this.transform.localScale.x + " - " + this.transform.localScale.z + "_" + pickup.transform.position.z + pickup.transform.position.x;
	                }
	            }
	            else
	            {
	                for (int i = 0; i < scale; i++)
	                {
	                    pickup = Instantiate(pickupPrefab, new Vector3((-(scale / 2) + (scale % 2 == 0 ? 0.5f : 0) + i) / scale, 0.75f, 0), Quaternion.identity);
	                    pickup.transform.SetParent(this.transform, false);
	                    pickup.transform.localScale = new Vector3(1 / this.transform.localScale.x, 1 / this.transform.localScale.y, 1 / this.transform.localScale.z);
	                    pickup.name = "pickup_" + this.transform.localScale.x + " - " + this.transform.localScale.z + "_" + pickup.transform.position.z + pickup.transform.position.x;
	                }
	            }
	        }
	        else if(rnd == 3 && cameraController.gameStyle == 1)
	        {
                pickup = Instantiate(bluePickupPrefab, new Vector3(0, 0.75f, 0), Quaternion.identity);
                pickup.transform.SetParent(this.transform, false);
                // Only y is inverted, so this pickup also keeps its size when the tile is one unit
                // wide and deep.
                pickup.transform.localScale = new Vector3(1, 1 / this.transform.localScale.y, 1);
                pickup.name = "pickupBlue_" + this.transform.localScale.x + " - " + this.transform.localScale.z + "_" + pickup.transform.position.z + pickup.transform.position.x;
	        }
	    }
    }

    /// <summary>
    /// Stops any running timer and clears the sinking state before starting the countdown again
    /// from zero.
    /// </summary>
    public void rebootDestroyFloor()
    {
        StopAllCoroutines();
        destroyFloorTimer = 0;
        destroyFloorAgree = false;
        floorLoseY = false;

        startDestroyFloor();
    }

    public void startDestroyFloor()
    {
        startedDestroyFloor = true;

        // Tiles tagged noPickup get the flag set but never start a timer, so they never sink.
        if (this.tag != "noPickup")
        {
            StartCoroutine(timerDestroyFloor());
        }
    }

    public IEnumerator timerDestroyFloor()
    {
        // Waiting one frame, then starting a new instance of this coroutine, makes the check run
        // once per frame until the tile is allowed to fall.
        yield return null;

        if (cameraController.gameover == "false")
            destroyFloorTimer += Time.deltaTime;

        // The lifetime scales with tile length and shrinks as speed rises. For example, scale 4
        // and speed 5 gives 4 seconds in gameStyle 0, or 1.12 seconds in gameStyle 1.
        if (cameraController.gameStyle == 0 && destroyFloorTimer >= scale * 5 / playerController.speed)
        {
            destroyFloorAgree = true;
        }
        if (cameraController.gameStyle == 1 && destroyFloorTimer >= scale * 1.4f / playerController.speed)
        {
            destroyFloorAgree = true;
        }

        floorDestroyY = this.transform.position.y;

        if (destroyFloorAgree)
        {
            // In god mode the countdown restarts instead of ending, so the tile stays put unless
            // the player has passed it.
            if (player.GetComponent<playerController>().floorGodMode == false)
            {
                floorLoseY = true;
            }
            else
            {
                destroyFloorTimer = 0;
                StartCoroutine(timerDestroyFloor());
            }
        }
        else
        {
            StartCoroutine(timerDestroyFloor());
        }
    }

    void Update()
	{
		// Horizontal distance d gives posY = (4 - d) * 2. For example, d = 6 gives -4, and d = 3
		// gives 2, which the cap below then clamps.
		posY = -Vector3.Distance (new Vector3 (this.transform.position.x, 0, this.transform.position.z),
			new Vector3 (player.transform.position.x, 0, player.transform.position.z)) + 4;
		posY *= 2;

		if (posY < oldPosY)
			posY = oldPosY;
		else
			oldPosY = posY;

		// Caps the rise at one unit above the height level this tile took in Start.
		if (posY > 1+floorHeightCurrent)
			posY = 1+floorHeightCurrent;

        if (this.tag == "noPickup")
            posY = 1;

        if (cameraController.gameover == "false" || cameraController.gameover == "falling")
        {
            // A falling tile sinks unless god mode is on; in god mode it still sinks once its z is
            // no more than one unit ahead of the player.
            if (floorLoseY == true
                && (player.GetComponent<playerController>().floorGodMode == false
                    || this.transform.position.z <= player.transform.position.z + 1))
            {
                // Sinks 2 units per second. From y = 1 it reaches -12, where it is destroyed,
                // after 6.5 seconds.
                floorDestroyY -= Time.deltaTime * 2;
                this.transform.position = new Vector3(this.transform.position.x, floorDestroyY, this.transform.position.z);
                if (floorDestroyY <= -12)
                    Destroy(this.gameObject);
            }
            else
            {
                this.transform.position = new Vector3(this.transform.position.x, posY, this.transform.position.z);
            }
        }


        // posY > -12 means the player is within 10 units horizontally. isCreated makes each tile
        // spawn its successor at most once.
        if (isCreated == false && posY > -12 && cameraController.gameover == "false")
        {
            if (cameraController.gameStyle == 0)
                scale = Random.Range(2, 6);
            else
                scale = Random.Range(2, 4);

            // After a forward piece the next one turns sideways (1 or 2, since Random.Range
            // excludes the upper int bound). After a sideways piece it always goes forward.
            if (playerController.dir == 0)
                direction = Random.Range(1, 3);
            else
                direction = 0;

            if (cameraController.gameStyle == 0)
            {
                switch (direction)
                {
                    case 0:
                        // Starts the forward piece at the end cell of the sideways piece. For
                        // example, scale 3 gives z + 1 + 1, so the piece spans from z + 0.5 to z +
                        // 3.5, just past a one-deep tile.
                        if (playerController.dir == 1)
                            floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x - this.transform.localScale.x / 2 + 0.5f, -30, this.transform.position.z + scale / 2 + (scale % 2 == 0 ? 0.5f : 1)), Quaternion.identity);
                        else if (playerController.dir == 2)
                            floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x + this.transform.localScale.x / 2 - 0.5f, -30, this.transform.position.z + scale / 2 + (scale % 2 == 0 ? 0.5f : 1)), Quaternion.identity);
                        floor.transform.localScale = new Vector3(1, 0.5f, scale);
                        playerController.dir = 0;
                        break;
                    case 1:
                        // For scale 4 the centre is x - 1.5, so the piece extends leftward from
                        // this tile's x. Case 2 mirrors this to the right.
                        floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x - scale / 2 + (scale % 2 == 0 ? 0.5f : 0), -30, this.transform.position.z + (this.transform.localScale.z / 2 + 0.5f)), Quaternion.identity);
                        floor.transform.localScale = new Vector3(scale, 0.5f, 1);
                        playerController.dir = 1;
                        break;
                    case 2:
                        floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x + scale / 2 - (scale % 2 == 0 ? 0.5f : 0), -30, this.transform.position.z + (this.transform.localScale.z / 2 + 0.5f)), Quaternion.identity);
                        floor.transform.localScale = new Vector3(scale, 0.5f, 1);
                        playerController.dir = 2;
                        break;
                }

                floor.name = direction + "Floor_" + floor.transform.position.z + floor.transform.position.x;

                isCreated = true;
            }
            else
            {
                // In this style, pieces are built from unit tiles, and only the last tile of a
                // piece (tagged AllowCreate) or a noPickup tile continues the chain. Other tiles
                // still set isCreated without spawning anything.
                if (this.tag == "AllowCreate" || this.tag == "noPickup")
                {
                    for (int i = 0; i < scale; i++)
                    {
                        switch (direction)
                        {
                            case 0:
                                if (playerController.dir == 1)
                                { 
                                    floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x - this.transform.localScale.x / 2 + 0.5f, -30, this.transform.position.z + 1 + i), Quaternion.identity);
                                    floor.transform.localScale = new Vector3(1, 0.5f, 1);
                                }
                                else if (playerController.dir == 2)
                                { 
                                    floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x + this.transform.localScale.x / 2 - 0.5f, -30, this.transform.position.z + 1 + i), Quaternion.identity);
                                    floor.transform.localScale = new Vector3(1, 0.5f, 1);
                                }
                                // playerController.dir is reset to 0 only after the final tile, so
                                // every tile in the loop uses the same sideways column.
                                if (i >= scale - 1)
                                    playerController.dir = 0;
                                break;
                            case 1:
                                floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x - i, -30, this.transform.position.z + (this.transform.localScale.z / 2 + 0.5f)), Quaternion.identity);
                                floor.transform.localScale = new Vector3(1, 0.5f, 1);
                                playerController.dir = 1;
                                break;
                            case 2:
                                floor = Instantiate(floorPrefab, new Vector3(this.transform.position.x + i, -30, this.transform.position.z + (this.transform.localScale.z / 2 + 0.5f)), Quaternion.identity);
                                floor.transform.localScale = new Vector3(1, 0.5f, 1);
                                playerController.dir = 2;
                                break;
                        }

                        floor.name = direction + "Floor_" + floor.transform.position.z + floor.transform.position.x;

                        // Marks only the last tile of the piece as the one that spawns the next
                        // piece.
                        if (i >= scale - 1)
                        {
                            floor.tag = "AllowCreate";
                        }
                    }
                }
                isCreated = true;
            }
        }
	}
}
