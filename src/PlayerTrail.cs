/*
 * Manages a trail of orbs that follows the player. The orbs are detached into world space, and
 * list_orbs holds their current order. Whenever that order changes, each orb's index, offsets,
 * smoothing and target are rewritten to match its new position. Orbs call back into ShiftOrbToBack
 * and UpdateOrbs while moving. Other code drives the trail through MoveOrbs, StopMovingOrbs, the
 * power-up color cycle and the staggered vanish.
 */
using System.Collections;
using System.Collections.Generic;
using TalroDor.ColorBallZ;
using UnityEngine;

public class PlayerTrail : MonoBehaviour {

    public static PlayerTrail _instance;

    public PlayerTrailOrb[] array_orbs;
    /// <summary>
    /// Needs at least as many entries as array_orbs; entry i is the x offset from the player for
    /// whichever orb sits at position i.
    /// </summary>
    public float[] array_xPositions;

    List<PlayerTrailOrb> list_orbs;

    public Color[] array_colors;

    void Awake()
    {
        _instance = this;
    }

	void Start ()
    {
        InitOrbs();
	}

    public List<PlayerTrailOrb> GetOrbList()
    {
        return list_orbs;
    }

    bool playerMovingUp = false;

    private void Update()
    {
        if (Player._instance.rb.velocity.y > 0 && !playerMovingUp)
        {
            playerMovingUp = true;
        }
        else if (Player._instance.rb.velocity.y < 0 && playerMovingUp) 
        {
            playerMovingUp = false;
        }
    }

    void InitOrbs()
    {
        list_orbs = new List<PlayerTrailOrb>();

        for (int i = 0; i < array_orbs.Length; i++)
        {
            list_orbs.Add(array_orbs[i]);
            list_orbs[i].StopAllCoroutines();
            // Smoothing falls with position: with 4 orbs, positions 0 to 3 get 10, 7.5, 5 and 2.5,
            // so orbs further back follow more loosely.
            list_orbs[i].smoothing = (array_orbs.Length - i) * 1.0f / (array_orbs.Length * 1.0f) * 10.0f;
            list_orbs[i].transform.localPosition = new Vector3(array_xPositions[i], 0, 0);
            list_orbs[i].index = i;
            list_orbs[i]._offsetX = array_xPositions[i];
            list_orbs[i]._offsetY = 0.05f * i;

            // Unparenting lets each orb place itself in world coordinates instead of moving with
            // this object.
            list_orbs[i].transform.parent = null;
        }
    }

    public void MoveOrbs()
    {
        for (int i = 0; i < array_orbs.Length; i ++)
        {
            list_orbs[i].Move();
        }
    }
    public void StopMovingOrbs()
    {
        for (int i = 0; i < array_orbs.Length; i ++)
        {
            list_orbs[i].StopMoving();
        }
    }

    /// <summary>
    /// Moves the orb to the end of the order, then lays out every orb again so the former second
    /// orb leads.
    /// </summary>
    public void ShiftOrbToBack(PlayerTrailOrb orb)
    {
        list_orbs.Remove(orb);
        list_orbs.Add(orb);
        UpdateOrbs();
    }

    public void UpdateOrbs()
    {
        for (int i = 0; i < list_orbs.Count; i ++)
        {
            list_orbs[i].smoothing = (array_orbs.Length - i) * 1.0f / (array_orbs.Length * 1.0f) * 10.0f;
            list_orbs[i].transform.position = new Vector3(Player._instance.transform.position.x + array_xPositions[i], list_orbs[i].transform.position.y, 0);
            list_orbs[i].index = i;
            list_orbs[i]._offsetX = array_xPositions[i];
            list_orbs[i]._offsetY = 0.05f * i;

            if (i > 0)
            {
                // Each orb aims at where its predecessor is now, and the leader aims at the
                // player.
                list_orbs[i].targetPos = list_orbs[i - 1].transform.position;
            }
            else
            {
                list_orbs[i].targetPos = Player._instance.transform.position;
            }
        }
    }

    public void StartColoringOrbs()
    {
        StartCoroutine(ColorOrbs());
    }

    public IEnumerator ColorOrbs()
    {
        int colorIndex = 0;

        while (Player._instance.IsPoweredUp)
        {
            Player._instance.sr.color = array_colors[colorIndex];

            // Orbs take the color one step behind the player's. When colorIndex is 0 this is -1,
            // so the orbs keep their last color. With 3 colors: player c0; then player c1 with
            // orbs c0; then c2 with orbs c1; then c0 with orbs still c1.
            int newIndex = colorIndex - 1;

            for (int i = 0; i < list_orbs.Count; i ++)
            {
                if (newIndex < 0)
                {
                    break;
                }
                list_orbs[i].sr.color = array_colors[newIndex];
            }

            colorIndex++;
            if (colorIndex >= array_colors.Length)
            {
                colorIndex = 0;
            }

            yield return new WaitForSeconds(0.05f);
        }

        Player._instance.sr.color = Color.white;
        for (int i = 0; i < list_orbs.Count; i ++)
        {
            list_orbs[i].sr.color = Color.white;
        }
    }

    public void StartDestroyingOrbs()
    {
        // Stopping every coroutine here also ends a running ColorOrbs before it can reset colors
        // to white.
        StopAllCoroutines();
        StartCoroutine(DestroyOrbs());
    }

    IEnumerator DestroyOrbs()
    {
		for (int i = 0; i < list_orbs.Count; i++)
		{
			// Hidden orbs are skipped but still take their 0.05 s wait.
			if (list_orbs[i].sr.enabled)
			{
				list_orbs[i].InitVanish();
			}
			yield return new WaitForSeconds(0.05f);
		}
		yield break;
    }
}
