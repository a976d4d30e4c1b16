/*
 * Builds and walks the map for each level. CreateLevel lays out columns of MapNode buttons from
 * the current Level's settings, links each node to nodes in the next column, and stores those
 * links as line points for the UILineRenderer. StartLevel opens the single first node. SelectNode
 * locks the chosen node's column, advances levelColumnPos and starts a fight, treasure or boss.
 * ResolveNode runs when a combat ends and opens the chosen node's links, or moves on to the next
 * level or to victory. currentlevel, levelColumnPos, currentNode and levelMap are the state these
 * calls share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[System.Serializable]
public class Level
{
    public string name = "Floor 1 : blabla";

    public int          columnCount = 3;
    public int          treasureProbability = 20;
    public List<NodeType> possibleNodeType;
}

[System.Serializable]
public class NodeColumn
{
    public List<MapNode> mapNodes   = new List<MapNode>();
}

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// currentlevel indexes levels, and levelColumnPos is the column the player picks from next.
    /// </summary>
    public int                  currentlevel    = 0;
    public int                  levelColumnPos  = 0;
    public MapNode              currentNode;
    public GameObject           informationDialog;
    public TreasureManager      TreasureDialog;

    [Header("Map")]
    public Transform            mapPointGrid;
    public Transform            mapPointSlotPrefab;
    public Transform            mapPointPrefab;
    public UILineRenderer       mapPointLinks;
    public Text                 mapName;

    [Header("Node Type")]
    public Sprite               fightNodeIcon;
    public Sprite               treasureNodeIcon;
    public Sprite               bossNodeIcon;

    CombatManager               combatManager;
    ScoreManager                scoreManager;
    TutorialManager             tutorialManager;
    public GameOverManager      gameOverManager;

    public List<Level>          levels                  = new List<Level>();
    /// <summary>
    /// Rebuilt for each level, with levelMap[i] holding the nodes of column i.
    /// </summary>
    public List<NodeColumn>     levelMap                = new List<NodeColumn>();

    private void Awake()
    {
        scoreManager    = FindObjectOfType<ScoreManager>();
        combatManager   = FindObjectOfType<CombatManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The map is built even in tutorial mode, but its first node stays locked until StartLevel
        // is called.
        CreateLevel();
        
        if(TutorialManager.tutorialMode)
        {
            return;
        }

        StartLevel();
    }

    void Update()
    {
    }

    public void CreateLevel()
    {
        foreach (Transform child in mapPointGrid)
        {
            Destroy(child.gameObject);
        }

        levelMap.Clear();

        mapPointLinks.gameObject.SetActive(false);

        int totalNodes = 0;
        for (int i = 0; i < levels[currentlevel].columnCount; i++)
        {
            Transform newColumn = Instantiate(mapPointSlotPrefab, mapPointGrid);
            levelMap.Add(new NodeColumn());

            // The first and last columns keep one node. Middle columns get 1 to 4, since Range's
            // integer upper bound is excluded.
            int randomLines = 1;

            if (i>0 && i< (levels[currentlevel].columnCount-1))
            {
                randomLines = Random.Range(1, 5);
            }
           
            for (int j = 0; j < randomLines; j++)
            {
                Transform newNode = Instantiate(mapPointPrefab, newColumn);
                totalNodes++;

                MapNode mapNode = newNode.GetComponent<MapNode>();
                levelMap[i].mapNodes.Add(mapNode);

                // The last column is always the boss. Elsewhere, Range(0,100) gives 0 to 99, so
                // treasureProbability 20 makes a treasure 21 times in 100. Otherwise the type is
                // drawn from possibleNodeType, which must not be empty.
                if (i == (levels[currentlevel].columnCount - 1))
                {
                    mapNode.type = NodeType.boss;
                }
                else if(Random.Range(0,100) <= levels[currentlevel].treasureProbability)
                {
                    mapNode.type = NodeType.treasure;
                }
                else
                {
                    mapNode.type =  levels[currentlevel].possibleNodeType[Random.Range(0, levels[currentlevel].possibleNodeType.Count)];
                }
                
                // Types without a case here keep the prefab's sprite.
                switch (mapNode.type)
                {
                    case NodeType.boss:
                        newNode.GetComponent<Image>().sprite = bossNodeIcon;
                        break;
                    case NodeType.treasure:
                        newNode.GetComponent<Image>().sprite = treasureNodeIcon;
                        break;
                    case NodeType.fight:
                        newNode.GetComponent<Image>().sprite = fightNodeIcon;
                        break;

                }

                mapNode.button = mapNode.GetComponent<Button>();
                // Every node starts locked, and only StartLevel and ResolveNode unlock nodes.
                mapNode.button.interactable = false;
                // The delegate captures this iteration's mapNode, so each button selects its own
                // node.
                mapNode.button.onClick.AddListener(delegate { SelectNode(mapNode); });


            }
        }

        mapPointLinks.Points = new Vector2[0];
        // Each link uses two points, a start and an end, so this array has room for 75 links.
        mapPointLinks.Points = new Vector2[150];
        int index = 0;

        // Positions are fractions of the drawing area. Column i sits at i/columns plus half a
        // column width, so with 3 columns, column 1 is at 1/3 + 1/6 = 0.5. Rows follow the same
        // rule within each column.
        float offsetX = 1f/(levelMap.Count*2);
        for (int i = 0; i < levelMap.Count; i++)
        {
            float offsetY = 1f / (levelMap[i].mapNodes.Count * 2);
            for (int j = 0; j < levelMap[i].mapNodes.Count; j++)
            {
                // The last column gets no outgoing links.
                if (i < levelMap.Count - 1)
                {
                    for (int k = 0; k < levelMap[i + 1].mapNodes.Count; k++)
                    {
                        // Node j links to the node in the same row of the next column.
                        if (j == k)
                        {
                            levelMap[i].mapNodes[j].destinationMapEvent.Add(levelMap[i + 1].mapNodes[k]);

                            mapPointLinks.Points[index] = new Vector2((float)i / levelMap.Count + offsetX, (float)j / levelMap[i].mapNodes.Count + offsetY);
                            mapPointLinks.Points[index + 1] = new Vector2((float)(i + 1) / levelMap.Count + offsetX, (float)k / levelMap[i + 1].mapNodes.Count + 1f / (levelMap[i + 1].mapNodes.Count * 2));
                            index = index + 2;
                        }
                        else if (j == levelMap[i].mapNodes.Count - 1)
                        {

                            // When the next column is larger, the bottom node also fans out to
                            // every extra node. For example, 2 nodes to 4 gives 0→0 and 1→1, 1→2,
                            // 1→3.
                            if (levelMap[i + 1].mapNodes.Count > levelMap[i].mapNodes.Count && k > j)
                            {
                                levelMap[i].mapNodes[j].destinationMapEvent.Add(levelMap[i + 1].mapNodes[k]);


                                mapPointLinks.Points[index] = new Vector2((float)i / levelMap.Count + offsetX, (float)j / levelMap[i].mapNodes.Count + offsetY);
                                mapPointLinks.Points[index + 1] = new Vector2((float)(i + 1) / levelMap.Count + offsetX, (float)k / levelMap[i + 1].mapNodes.Count + 1f / (levelMap[i + 1].mapNodes.Count * 2));
                                index = index + 2;
                            }
                            else if (j > levelMap[i + 1].mapNodes.Count - 1 && (k == levelMap[i + 1].mapNodes.Count - 1))
                            {

                                // A bottom node whose row is missing in the next column joins that
                                // column's last node.
                                levelMap[i].mapNodes[j].destinationMapEvent.Add(levelMap[i + 1].mapNodes[(levelMap[i + 1].mapNodes.Count - 1)]);


                                mapPointLinks.Points[index] = new Vector2((float)i / levelMap.Count + offsetX, (float)j / levelMap[i].mapNodes.Count + offsetY);
                                mapPointLinks.Points[index + 1] = new Vector2((float)(i + 1) / levelMap.Count + offsetX, (float)(levelMap[i + 1].mapNodes.Count - 1) / levelMap[i + 1].mapNodes.Count + 1f / (levelMap[i + 1].mapNodes.Count * 2));
                                index = index + 2;
                            }
                            
                        }
                        else if (j > levelMap[i+1].mapNodes.Count-1 && (k == levelMap[i+1].mapNodes.Count - 1))
                        {
                            // Any other node whose row is missing in the next column also links to
                            // that column's last node. For example, 3 nodes to 1 link all three to
                            // node 0. As a result, every node before the last column has at least
                            // one link.
                            levelMap[i].mapNodes[j].destinationMapEvent.Add(levelMap[i + 1].mapNodes[(levelMap[i + 1].mapNodes.Count - 1)]);


                            mapPointLinks.Points[index] = new Vector2((float)i / levelMap.Count + offsetX, (float)j / levelMap[i].mapNodes.Count + offsetY);
                            mapPointLinks.Points[index + 1] = new Vector2((float)(i + 1) / levelMap.Count + offsetX, (float)(levelMap[i + 1].mapNodes.Count - 1) / levelMap[i + 1].mapNodes.Count + 1f / (levelMap[i + 1].mapNodes.Count * 2));
                            index = index + 2;
                        }
                       
                    }
                }
            }
        }

        mapPointLinks.gameObject.SetActive(true);

        mapName.text = levels[currentlevel].name;
    }

    public void StartLevel()
    {
        // The first column has a single node, so it is the only way in.
        levelMap[0].mapNodes[0].GetComponent<Button>().interactable = true;
        levelColumnPos = 0;
    }


    public void SelectNode(MapNode node)
    {
        currentNode = node;
        // Locks the whole column, siblings included, so only one node per column can be taken.
        foreach (MapNode mapNode in levelMap[levelColumnPos].mapNodes)
        {
            mapNode.button.interactable = false;
        }

        // Advanced before the encounter starts. StartBossFight relies on this to recognise the
        // final boss.
        levelColumnPos++;

        informationDialog.SetActive(false);

        if (node.type == NodeType.fight)
        {
            combatManager.StartCombat();
            scoreManager.AddCombat();
        }

        if (node.type == NodeType.treasure)
        {
            TreasureDialog.DisplayTreasure();
            scoreManager.AddTreasure();
        }

        if (node.type == NodeType.boss)
        {
            combatManager.StartBossFight();
            scoreManager.AddBoss();
        }

        if (TutorialManager.tutorialMode && TutorialManager.tutorialStep == 2)
        {
            TutorialManager.StaticValidStep(3);
            // At this tutorial step, any combat that just started is paused right away.
            if (node.type != NodeType.treasure)
                combatManager.PauseCombat();
        }
    }

    public void ResolveNode()
    {
        informationDialog.SetActive(true);
        // This equals the column count only once the boss column has been entered, which means the
        // level is done.
        if (levelColumnPos == levelMap.Count)
        {
            currentlevel++;
            // Past the last level the run is won, and the map is not rebuilt.
            if (currentlevel == levels.Count)
            {
                scoreManager.Victory();
                gameOverManager.DisplayGameOver(true);
                return;
            }
            CreateLevel();
            StartLevel();
        }

        // After a level change, currentNode is the old boss node, which received no links, so only
        // StartLevel's first node is open.
        for (int i = 0; i < currentNode.destinationMapEvent.Count; i++)
        {
            currentNode.destinationMapEvent[i].button.interactable = true;
        }
    }

    public void GameOver()
    {
        gameOverManager.DisplayGameOver(false);
    }
}
