/*
 * Sets the Animator's integer State parameter: chapter switching sets 2; song-list switching sets
 * 1 from state 0, otherwise 3.
 */
using UnityEngine;

public class Flower : MonoBehaviour {

    public Animator anim;

    public void switchStateChapter()
    {
        anim.SetInteger("State", 2);
    }

    public void switchStateSonglist()
    {
        int state = anim.GetInteger("State");
        if(state == 0)
        {
            anim.SetInteger("State", 1);
        }
        else
        {
            anim.SetInteger("State", 3);
        }
    }

}
