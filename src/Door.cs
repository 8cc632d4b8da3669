/*
 * Builds a door out of copies of a block prefab spread evenly across a given width. It can also
 * tell every DoorBlock under it to deactivate.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public GameObject BlockBrefab;
    public float BlockWidth = 1f;

    private float _doorWidth;

    /// <summary>
    /// Initialize must be called once after the door is created. Calling it again adds a second set
    /// of blocks on top of the first.
    /// </summary>
    public void Initialize(float doorWidth)
    {
        _doorWidth = doorWidth;
        _DivideDoorOnToParts();
    }

    /// <summary>
    /// Fits as many whole blocks as the width allows and splits the leftover width into equal gaps.
    /// For example, width 5.5 with BlockWidth 1 gives 5 blocks and gap 0.1, so the block centres
    /// step by 1.1 from -2.25. If the door is narrower than one block, blockNumber is 0 and the
    /// loop creates nothing.
    /// </summary>
    private void _DivideDoorOnToParts()
    {
        int blockNumber = (int)(_doorWidth / BlockWidth);
        float blockGap = (_doorWidth - blockNumber*BlockWidth)/ blockNumber;
        // The first block is centred half a block in from the door's left edge, on the door's line.
        Vector2 startPosition = new Vector2(-_doorWidth/2f + BlockWidth/2f, 0f);

        for(int i = 0; i < blockNumber; i++)
        {
            GameObject blockGameObject = Instantiate(BlockBrefab, transform);
            blockGameObject.transform.localPosition = startPosition + new Vector2(i*(BlockWidth + blockGap), 0f);
        }
    }

    /// <summary>
    /// Searches the whole child hierarchy, so it reaches every block that _DivideDoorOnToParts
    /// created.
    /// </summary>
    public void DisableAllBlocks()
    {
        DoorBlock[] doorBlocks = GetComponentsInChildren<DoorBlock>();
        foreach(var doorBlock in doorBlocks)
        {
            doorBlock.Deactivate();
        }
    }
}
