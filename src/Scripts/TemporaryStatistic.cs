/*
 * Pairs a mirrored statistic key with the prefix for its copy.
 */
using UnityEngine;

[System.Serializable]
public class TemporaryStatistic
{
    public string copyKey;
    public string saveKey;
}
