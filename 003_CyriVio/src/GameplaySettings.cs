/*
 * Scene-wide tuning values for scores, timers and zone and track timing, running in edit mode as
 * well; some getters return test values when GlobalOptions flags are set.
 */
using GamePlay;
using UnityEngine;

[ExecuteInEditMode]
public class GameplaySettings : SingletonBehaviour<GameplaySettings>
{
    [Header("Global Parametrs")]
    public float globalTimeScale = 1;
    public float distanceScale = 1;
    [SerializeField]
    float _pointScale = 2.5f;

    public float pointsScale
    {
        get
        {
            if(GlobalOptions.scoreTest)
            {

                // During a score test a fixed scale of 50 replaces the serialized value.
                return 50;

            }
            return _pointScale;

            
        }
    }

    [Header("Freestyle")]
    public float freeStyleNormalTimeInMinutes = 240;
    public float freeStyleTestTime = 20;

    public float freeStyleTime
    {
        get
        {
            // Normal time is in seconds, truncated to a whole number: 240 minutes gives 14400. The
            // test time is returned unchanged.
            return GlobalOptions.fastTime? freeStyleTestTime : (int)(60 * freeStyleNormalTimeInMinutes);
        }
    }

    [Header("Tracks")]
    public float trackTimeScale = 1;

    public float fastTime
    {
        get
        {
            // A multiplier of 0.1 when fast time is on, else 1.
            return GlobalOptions.fastTime ? 0.1f : 1f;
        }
    }

    public float lifeConsumeSpeed = 1;

    [Header("Zone")]
    public float zoneTimeScale = 0.25f;
    public float zoneRationalTimeScale = 0.1f;

    public float zoneStartBooster = 1.5f;

    [SerializeField]
    [Header("Iniciation")]
    float _iniciationTime = 10;
    public bool applyGlobalTimeScaleToIniciation = true;

    public float iniciationTime
    {
        get
        {
            
            if(applyGlobalTimeScaleToIniciation)
                return _iniciationTime * globalTimeScale;

            return _iniciationTime;
        }
        
    }

    [Header("Warmap")]
    public  int warmapTime = 3;


    [Header("Drift Life Parametrs")]
    
    public float driftLife = 10;

    public float lifePerSeconds = 2;
    
    public float EvaluateZone(float distance,float timer,float levelScaleFactor)
    {
        // timeFactor falls as the timer grows: with zoneRationalTimeScale 0.1 and timer 10 it is 1
        // / 2 = 0.5. With default scales, distance 100 and level 0 the result is 0.5 × 100 × 0.25
        // = 12.5.
        float timeFactor = (1 / (1 + timer * zoneRationalTimeScale));
        return globalTimeScale * timeFactor * distance * distanceScale * zoneTimeScale* fastTime * (levelScaleFactor+1);
        
    }

    public float EvaluateTrack(float perfectTime,float levelScaleFactor)
    {
        // Adds 5 after scaling: with default scales, perfectTime 60 and level 0 this gives 65.
        return (levelScaleFactor+1)*globalTimeScale * trackTimeScale * perfectTime + 5;
    }
}
