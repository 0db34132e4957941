/*
 * Builds the board as a grid of tile prefabs, rows by columns, under a background widget chosen
 * for the board size. Tiles are laid out from one corner of the widget, and each one gets its
 * multiplier. CreateGrid must run before WipeGrid, which clears every tile in place.
 */
using UnityEngine;

public class GridCreator : MonoBehaviour
{
    public Vector2 offSet_15x15 = new Vector2(1.85f, 3.2f);
    public Vector2 offSet_15x21 = new Vector2(1.85f, 2.2f);

    public UIWidget bgParentSprite_15x15;
    public UIWidget bgParentSprite_15x21;

    private UIWidget bgParentSprite_Current;

    public GameObject tile_15x15;
    public GameObject tile_15x21;

    private GameObject tile;
    public int numOfRows;
    public int numOfColumns;
    public Tile[,] tiles;
    private TileMultiplier m_Multiplier;
    private int m_TileMultiplierIndex;
    private Vector2 offset_current = Vector2.zero;
    private Vector2 m_TileStartPosition = Vector2.zero;
    private Vector2 m_TileSize = Vector2.zero;

    public void CreateGrid(GameData.BoardSize boardSize)
    {
        // A size value not handled here leaves the fields from an earlier call, or their defaults,
        // in place.
        switch (boardSize)
        {
            case GameData.BoardSize.size_15x15:
                {
                    numOfRows = 15;
                    numOfColumns = 15;
                    tiles = new Tile[15, 15];
                    bgParentSprite_Current = bgParentSprite_15x15;
                    tile = tile_15x15;
                    offset_current = offSet_15x15;
                }
                break;
            case GameData.BoardSize.size_15x21:
                {
                    numOfRows = 15;
                    numOfColumns = 21;
                    tiles = new Tile[15, 21];
                    bgParentSprite_Current = bgParentSprite_15x21;
                    tile = tile_15x21;
                    offset_current = offSet_15x21;
                }
                break;
        }

        m_Multiplier = new TileMultiplier(boardSize);
        InitializeSizes();
        FormGrid();
    }

    private void InitializeSizes()
    {
        m_TileSize = tile.GetComponent<UISprite>().localSize;
        // Corner index 1 is the anchor: rows step down from it (y decreases) and columns step
        // right.
        m_TileStartPosition = bgParentSprite_Current.localCorners[1];
    }

    private void FormGrid()
    {
        for (int i = 0; i < numOfRows; i++)
        {
            for (int j = 0; j < numOfColumns; j++)
            {
                CreateTile(i, j);
            }
        }
    }

    public void WipeGrid()
    {
        for (int i = 0; i < numOfRows; i++)
        {
            for (int j = 0; j < numOfColumns; j++)
            {
                tiles[i, j].Clear();
            }
        }
    }

    private void CreateTile(int i, int j)
    {
        GameObject tileToAdd = NGUITools.AddChild(bgParentSprite_Current.gameObject, tile);
        Tile tileComponent = tileToAdd.GetComponent<Tile>();
        // The centre of cell (i, j) is x = start.x + w/2 + j*(w + offset.x), y = start.y - h/2 -
        // i*(h + offset.y). With a 40-wide tile and an offset of 1.85, column 2 sits at start.x +
        // 20 + 83.7.
        tileToAdd.transform.localPosition = new Vector2(m_TileStartPosition.x + m_TileSize.x / 2f + (j) * m_TileSize.x + offset_current.x * j, m_TileStartPosition.y - m_TileSize.y / 2f - i * m_TileSize.y - offset_current.y * i);
        tileToAdd.name = "Tile_" + i + "_" + j;
        tiles[i, j] = tileComponent;
        // Multipliers are read in the row-major order of FormGrid through a counter that only
        // increases, so the list must hold one entry per cell in that order.
        tileComponent.SetMultiplier(m_Multiplier.multipliers[m_TileMultiplierIndex].multiplierType, m_Multiplier.multipliers[m_TileMultiplierIndex].multiplierValue);
        m_TileMultiplierIndex++;

        // Marks the middle cell with the "plus" sprite: (7, 7) on 15x15 and (7, 10) on 15x21.
        if (i == numOfRows / 2 && j == numOfColumns / 2)
        {
            tileToAdd.GetComponent<UISprite>().spriteName = "plus";
        }

    }
}
