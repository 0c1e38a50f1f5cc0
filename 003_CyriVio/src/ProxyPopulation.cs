/*
 * Thins out child objects by graphics quality. Each quality setup picks a percentage, hides every
 * child and clears the last applied percentage. Update then re-picks the visible children whenever
 * precent differs from the last applied value. A fixed seed makes the pick repeatable. In the
 * editor, Awake hides everything and OnValidate applies the current percentage at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Settings;


/// <summary>
/// Прокси - население. 
/// Оптимизирует ресурсы.
/// </summary>
[ExecuteInEditMode]
public class ProxyPopulation : PerformaceControllers.PerformaceController
{



    List<GameObject> population;
    List<bool> active;
    public int seed = 943;

    /// <summary>
    /// Child count captured by GetPopulation; children added later are not included.
    /// </summary>
    public int populationCount = -1;
    private float _lastprecent = -1;

    [Range(0, 100)]
    public float precent = 50;


    protected override void SetupQualityLevel()
    {
        base.SetupQualityLevel();
        switch (qSettings)
        {
            case GFXSettings.Quality.AUTO:
                precent = 50;
                break;
            case GFXSettings.Quality.LOW:
                precent = 5;
                break;
            case GFXSettings.Quality.MID:
                precent = 50;
                break;
            case GFXSettings.Quality.HGIH:
                precent = 85;
                break;
            case GFXSettings.Quality.ULTRA:
                precent = 100;
                break;
            default:
                break;
        }
        // Hides everything; forgetting the last applied value makes the next Update show the
        // share again, even when the new level has the same percent.
        CroppAllPopulation();
        _lastprecent = -1;
    }

    protected override void Awake()
    {
        // The lists must exist before any crop runs, since every crop loop indexes them up to
        // populationCount.
        GetPopulation();
        if (Application.isPlaying)
        {
            base.Awake();
        }
        else
        {
            CroppAllPopulation();
        }
    }

    /// <summary>
    /// Inspector edits rebuild the lists and reapply the percentage straight away.
    /// </summary>
    void OnValidate()
    {
        if (this.gameObject.activeInHierarchy)
        {
            Awake();
            CropPopulation();
        }
    }

    public int Rand(int seed)
    {
        return 1103515245 * seed + 12345;
    }
    
    /// <summary>
    /// Начать подсчитывать популяцию. 
    /// </summary>
    public void GetPopulation()
    {
        population = new List<GameObject>();
        active = new List<bool>();
        populationCount = transform.childCount;
        for (int i = 0; i < populationCount; i++)
        {
            population.Add(transform.GetChild(i).gameObject);
            active.Add(true);
        }
    }

    void CroppAllPopulation()
    {
        for (int i = 0; i < populationCount; i++)
        {
            active[i] = false;
        }
        CropFromActiveList();
    }
    void CropPopulation()
    {
        for (int i = 0; i < populationCount; i++)
        {
            active[i] = false;
        }
        // Resets the shared UnityEngine.Random state, so child i draws the same number on every
        // call. A given percentage therefore always shows the same children, and a higher
        // percentage shows a superset of a lower one.
        UnityEngine.Random.seed = 123;
        for (int i = 0; i < populationCount; i++)
        {
            // E.g. at 85 a child drawing 0.3 is shown and one drawing 0.9 is hidden.
            active[i] = (UnityEngine.Random.value < precent / 100);
        }
        CropFromActiveList();
        _lastprecent = precent;
    }

    void CropFromActiveList()
    {
        for (int i = 0; i < populationCount; i++)
        {
            population[i].gameObject.SetActive(active[i]);
        }
    }

    void Start()
    {
        CropPopulation();
    }

    void Update()
    {
        if(_lastprecent != precent)
        {
            CropPopulation();
        }
    }
}
