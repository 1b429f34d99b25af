using UnityEngine;
using Lean;

[ExecuteInEditMode]
public class PrefabGroup : MonoBehaviour {
  public GameObject[] arrPrefabs;
  private GameObject[] arrInstances;
  /// <summary>
  /// For each prefab, how likely is it to be selected? Can be any positive number, we combine them all and pick randomly.
  /// If this is left blank, then the weights array is generated where every value = 1, each prefab as equal likelihood of being picked.
  /// </summary>
  /// <value>The arr weights.</value>
  public float[] arrWeights = new float[0];
  public float[] arrMinDistance = new float[0];
  private float[] arrOriginalWeights = new float[0];
  public int GoldenLilyIndex = -1;
  private float DefaultGoldenLilyProbability = -1;
  public GameObject SelectObject(GameObject lastPrefab = null) {
    if (arrPrefabs == null || arrPrefabs.Length == 0) {
      Debug.LogError("Prefab group has no prefabs!");
    }

    // An empty weights array with min distances gets all-ones weights, one per prefab.
    if (arrWeights != null && arrWeights.Length > 0 || (arrMinDistance != null && arrMinDistance.Length > 0)) {
      // if no weights are specified, make all weights the same
      if (arrWeights.Length == 0) {
        arrWeights = new float[arrPrefabs.Length];
        for (int i = 0; i < arrWeights.Length; i++) {
          arrWeights[i] = 1;
        }
      }

      // Snapshot of the weights before any per-call zeroing, used to restore them after a
      // distance-based pick.
      arrOriginalWeights = (float[])arrWeights.Clone();
    }
    if (GoldenLilyIndex != -1) {
      // Requires the snapshot above to exist, so GoldenLilyIndex only works when weights or min
      // distances are set.
      DefaultGoldenLilyProbability = arrOriginalWeights[GoldenLilyIndex];
    }

    // If a previous prefab is specified, mark it as invalid for the current selection
    int nLastIndex = -1;
    for (int i=0; i<arrPrefabs.Length; i++) {
      if (arrPrefabs[i] == lastPrefab) {
        nLastIndex = i;
        break;
      }
    } 

    int index;
    if (arrWeights.Length > 0 || arrMinDistance.Length > 0) {
      // Weights must match prefabs one to one. Otherwise indexing below may fail.
      if (arrWeights != null && arrWeights.Length != arrPrefabs.Length) {
        Debug.LogError("Make sure group weights array has same length as the prefab array!");
      }

      if (arrMinDistance.Length == 0) {
        // select by weights
        if (nLastIndex != -1) {
          // This is done with a temp weight as a way of making it a non-alloc function.
          float temp = arrWeights[nLastIndex];
          // The previous prefab is zeroed only for this pick and its weight is restored right
          // after.
          arrWeights[nLastIndex] = 0;
          index = GraphicsLayer.PickIndexByWeights(arrWeights);
          arrWeights[nLastIndex] = temp;
        } else {
          index = GraphicsLayer.PickIndexByWeights(arrWeights);
        }
      } else { // distance-prefab sensitive selection
        if (GoldenLilyIndex != -1) {
          // Golden lilies are much more rare the more times you go underwater
          float fGoldenLilyProb = DefaultGoldenLilyProbability;
          if (Frog.instance.m_HadUnderWaterThisGo > 0) {
            fGoldenLilyProb /= Frog.instance.m_HadUnderWaterThisGo + 1;
          }
          if (Frog.instance.m_EnterUnderWaterThisGo) {
            fGoldenLilyProb /= 3.0f;
          }
          // The golden lily weight is rebuilt from the default each call, divided by underwater
          // trips plus one and by 3 if the frog entered water this run. For example, default 0.3
          // with two trips and entry gives 0.3/3/3 = 0.033.
          arrWeights[GoldenLilyIndex] = fGoldenLilyProb;
        }


        if (nLastIndex != -1) {
          arrWeights[nLastIndex] = 0;
        }
        // Clamping to Epsilon means a prefab with min distance 0 stays eligible even at zero
        // progress.
        float progress = Mathf.Max(Frog.instance.m_fGameProgress, Mathf.Epsilon);
        for (int i = 0; i < arrPrefabs.Length; i++) {
          // Prefabs whose min distance exceeds progress are excluded from this pick.
          if (progress < arrMinDistance[i]) {
            arrWeights[i] = 0;
          }
        }
        index = GraphicsLayer.PickIndexByWeights(arrWeights);

        // reset
        arrOriginalWeights.CopyTo(arrWeights, 0);
      }
    } else {
      // select from one of the others
      if (nLastIndex != -1 && arrPrefabs.Length > 1) {
        // This picks from Length-1 slots and shifts past the last index, so the previous prefab is
        // never repeated and the rest stay equally likely. With 4 prefabs and last=1, a roll of 0
        // gives 0 and rolls of 1 and 2 give 2 and 3.
        index = Random.Range(0, arrPrefabs.Length - 1);
        if (index >= nLastIndex) {
          index++;
        }
      } else {
        index = Random.Range(0, arrPrefabs.Length);
      }
    }
    return arrPrefabs[index];
  }

  void Start() {
    // In edit mode only, this spawns one of each prefab side by side, 5 units apart, for
    // previewing the group.
    if (Application.isPlaying == false && arrInstances == null && arrPrefabs != null && arrPrefabs.Length > 0) {
      arrInstances = new GameObject[arrPrefabs.Length];

      for (int i = 0; i < arrPrefabs.Length; i++) {
        arrInstances[i] = LeanPool.Spawn(arrPrefabs[i]);
        arrInstances[i].transform.parent = transform;
        arrInstances[i].transform.localPosition = new Vector3(i * 5, 0, 0);

      }
    }
  }

}
