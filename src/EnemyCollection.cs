/*
 * Asset listing enemies, from which combat picks one at random.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class EnemyCollection : ScriptableObject
{
    public List<Enemy> enemies = new List<Enemy>();
}
