using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The waves of a survival match. Each wave spawns WaveAIAmount enemies, one after a random wait
/// between MinTime and MaxTime seconds; past the last wave the last one repeats.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/SurvivalProfile", order = 999)]
public class SurvivalProfile : ScriptableObject
{
    [Serializable]
    public class WaveInfo
    {
        [SerializeField]
        private float minTime = 1f;
        public float MinTime { get { return minTime; } set { minTime = value; } }
        [SerializeField]
        private float maxTime = 3f;
        public float MaxTime { get { return maxTime; } set { maxTime = value; } }
        [SerializeField]
        private int waveAIAmount = 1;
        public int WaveAIAmount { get { return waveAIAmount; } set { waveAIAmount = value; } }
    }

    [Header("Wave Properties")]
    public List<WaveInfo> waves = new List<WaveInfo>();
}
