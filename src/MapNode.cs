using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One map stop. destinationMapEvent lists the next-column nodes unlocked once this stop is
/// resolved.
/// </summary>
public class MapNode : MonoBehaviour
{
    public List<MapNode> destinationMapEvent;
    public NodeType type;
    public Button button;
    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
