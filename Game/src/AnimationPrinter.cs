/*
 * Draws a debug overlay of the legacy Animation component. It lists each playing state with its
 * time, length, percent done, speed and weight, and tints each name from red at weight 0 to green
 * at weight 1.
 */
using UnityEngine;

public class AnimationPrinter : MonoBehaviour {

    void OnGUI()
    {
        Rect pos = new Rect(50,50,500,200);
        GUI.Label(pos,this.transform.name);
        pos.y += 20;
        pos.x += 20;
        foreach (AnimationState state in this.GetComponent<Animation>()) 
        {
            bool playing = this.GetComponent<Animation>().IsPlaying(state.name);
            if (playing == false)
                continue;

            // A weight of 0.5 gives a colour halfway between red and green.
            GUI.color = Color.Lerp(Color.red, Color.green, state.weight);
            GUI.Label(pos, state.name);
            Rect position = pos;
            if (playing)
            {
                position.x += 20;
                position.y += 20;
                GUI.Label(position, "Time: "+state.time.ToString("n4")+" / "+state.length.ToString("n4")+"  ("+(state.time/state.length).ToString("p2")+")");
                position.y += 20;
                GUI.Label(position, "Speed: "+state.speed.ToString("n4"));
                position.y += 20;
                GUI.Label(position, "Weight: "+state.weight.ToString("n4"));
            }

            // The next state's entry starts one line below the last detail line of this one.
            pos.y = position.y + 20;
        }
    }
}
