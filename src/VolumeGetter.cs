/*
 * Scales its object each frame by the loudness of the music. GetVolume reads sampleDataLength
 * samples of the clip from the current play position and returns their mean absolute value, which
 * Update applies as a uniform localScale. Awake must run first to fetch the AudioSource and create
 * the buffer.
 */
using UnityEngine;

public class VolumeGetter : MonoBehaviour
{
    private float currentUpdateTime = 0f;
    public float updateStep = 0.0002f;
    public int sampleDataLength = 128;
    private float clipLoudness;
    private float[] clipSampleData;

    public GameObject music;
    private AudioSource audioSource;

    public float volume;

    private void Awake()
    {
        audioSource = music.GetComponent<AudioSource>();
        // GetData fills as many samples as this buffer holds, with all channels interleaved.
        clipSampleData = new float[sampleDataLength];
    }

    private void Update()
    {
        volume = GetVolume();

        transform.localScale = Vector3.one * volume;
    }

    public float GetVolume()
    {
            currentUpdateTime += Time.deltaTime;
            currentUpdateTime = 0;

            // Get the data of the current clip
            audioSource.clip.GetData(clipSampleData, audioSource.timeSamples);

            // Get the average loudness of the samples
            clipLoudness = 0f;
            foreach (var sample in clipSampleData)
            {
                clipLoudness += Mathf.Abs(sample);
            }

            // For example, 128 samples whose absolute values sum to 32 give 0.25, so the object
            // shows at a quarter of unit scale.
            clipLoudness /= sampleDataLength;

        return clipLoudness;
    }
}
