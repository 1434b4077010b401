using UnityEngine;


public class PerlinNoise
{
    /// <summary>
    /// Mathf.PerlinNoise gives roughly 0 to 1, so scaling by 21 puts the height between about 0 and
    /// 21.
    /// </summary>
    public float GenerateNumber(float x, float y) //Generates seemless number between 0 and 21.
    {
      float sample = Mathf.PerlinNoise(x, y);
      sample = sample * 21;
      return sample;
    }

    public float[] GenerateNoiseWave(int mapWidth, float origin, bool start) //Generates an Array of Perlin Noise numbers. If start is true, the first three values are set to the fourth.
    {
      float[] noiseWave = new float[mapWidth];
      
      float x = 0f;
      // Samples are 0.1 apart along x and origin sets the row, so a different origin gives a
      // different wave of the same style.
      for(int i = 0; i < mapWidth; i++)
      {
        noiseWave[i] = GenerateNumber(x, origin);
        x += 0.1f;
      }
      if(start)
      {
      noiseWave[0] = noiseWave[3];
      noiseWave[1] = noiseWave[3];
      noiseWave[2] = noiseWave[3];
      }
      
      return noiseWave;
  }
}
