/*
 * Builds a randomly thinned crowd of AudienceFinger spectators at Start. On Applause it sets every
 * spectator jumping and plays a random applause clip, and StopApplause switches them back two
 * seconds later. Each spectator is parented here and given this Audience so it can read ball.
 */
using UnityEngine;
using System.Collections.Generic;
public class Audience : MonoBehaviour
{

    public List<AudioClip> applauseAudios;
    public AudioClip restAudio;
    public Ball ball;

    public AudioSource sonidoFondo;
    public AudioSource sonidoAplausos;

    /// <summary>
    /// Starts oversized and is shrunk to the placed count at the end of Start, so the applause
    /// loops see only spawned spectators.
    /// </summary>
    private AudienceFinger[] _fingers = new AudienceFinger[200];

    void Start()
    {
        float x = 0;
        float y = 1.4f;
        float z = -5.4f;
        int count = 0;
        float chance = 0.7f;
        float frontZ = 2.1f;
        // First block has five rows, each 0.35 higher and 1.05 further back than the one before.
        // Row i walks about 10 + 1.3*i seats spaced 0.95 apart in x, and keeps each seat with
        // chance 0.7.
        for (int i = 0; i < 5; i++)
        {
            x = -3.5f - (i * 0.8f);
            for (int m = 0; m < 10 + (i * 1.3f); m++)
            {
                if (Random.value < chance && z < frontZ)
                {
                    addFinger(x, y, z, count);
                    count++;
                }
                x += 0.95f;
            }
            y += 0.35f;
            z -= 1.05f;
        }

        x = -4.2f;
        y = 1.4f;
        // Second block runs along z and places a mirrored seat at each step, at x and at 1.5 - x,
        // each kept independently; for example, x = -4.2 mirrors to 5.7.
        for (int i = 0; i < 5; i++)
        {
            z = -4.5f - (i * 1.2f);
            for (int m = 0; m < 16 + (i * 1.3f); m++)
            {
                if (Random.value < chance && z < frontZ)
                {
                    addFinger(x, y, z, count);
                    count++;
                }
                if (Random.value < chance && z < frontZ)
                {
                    addFinger(1.5f - x, y, z, count);
                    count++;
                }
                z += 0.95f;
            }
            y += 0.35f;
            x -= 1.05f;
        }

        System.Array.Resize<AudienceFinger>(ref _fingers, count);
    }

    public void Applause()
    {
        foreach (AudienceFinger finger in _fingers)
        {
            finger.Applause(true);
        }
        sonidoAplausos.PlayRandom(applauseAudios);
        // StopApplause is invoked by name, so it must keep that name.
        Invoke("StopApplause", 2f);
    }

    private void StopApplause()
    {
        foreach (AudienceFinger finger in _fingers)
        {
            finger.Applause(false);
        }
    }

    public void Rest()
    {
    }

    private void addFinger(float a_x, float a_y, float a_z, int a_number)
    {
        // Fixed offsets move the seat grid into place. Jitter (y from -0.4 to 0.1) and a 0.9 to
        // 1.1 scale on each axis make every spectator slightly different.
        a_x += -0.8f;
        a_y += 0.037f;
        a_z += -1.007f;
        GameObject audienceFinger = (GameObject)Instantiate(Resources.Load("Prefabs/AudienceFinger"));
        audienceFinger.transform.position = new Vector3(a_x + Random.Range(-0.1f, 0.1f), a_y + Random.Range(-0.4f, 0.1f), a_z + Random.Range(-0.1f, 0.1f));
        audienceFinger.transform.localScale = new Vector3(Random.Range(0.9f, 1.1f), Random.Range(0.9f, 1.1f), Random.Range(0.9f, 1.1f));
        audienceFinger.name = "audienceFinger" + a_number;
        audienceFinger.transform.parent = transform;
        _fingers[a_number] = audienceFinger.GetComponent<AudienceFinger>();
        _fingers[a_number].audience = this;
    }
}
