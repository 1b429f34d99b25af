/*
 * Holds the sprites that Poster picks from at random.
 */
using UnityEngine;

public class PosterManager : MySingleton<PosterManager> {
  public Sprite[] m_Posters;
}
