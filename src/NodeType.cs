/*
 * Lists the three kinds of map node: fight, treasure and boss.
 */
using UnityEngine;

public enum NodeType { fight, treasure, boss }
