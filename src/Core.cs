/*
 * Recolours the core's column renderers: Reset paints them all with the red material, and
 * ColumnFinished paints one with the blue material.
 */
using UnityEngine;

public class Core : MonoBehaviour {
    public Material redMat;
    public Material blueMat;

    public Renderer[] coreColumns;

    void Start()
    {
    }

    public void Reset()
    {
        foreach (var column in coreColumns)
        {
            column.material = redMat;
        }
    }

    public void ColumnFinished(int i)
    {
        // i indexes coreColumns, so a value outside 0..Length-1 throws.
        coreColumns[i].material = blueMat; 
    }
	
	void Update () {
	
	}
}
