using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InputHandler
{
    public static bool block;
    public float blockTime;

    Map mapScript;
    Tile[] map;
    Hero hero;
    int dim;
    Vector3 topLeft;
    Vector3 bottomRight;

    public void Init(Map mapScript, ref Tile[] map, ref Hero hero, int dim, Vector3 topLeft, Vector3 bottomRight)
    {
        this.mapScript = mapScript;
        // The same array object as Map's, so the cards Map puts in it later are seen here.
        this.map = map;
        this.hero = hero;
        this.dim = dim;
        this.topLeft = topLeft;
        this.bottomRight = bottomRight;
    }

    public void Update()
    {
        if (!block && GameController.gameState == GameController.GameState.Play && Input.GetMouseButtonDown(0))
            CheckMousePos(Input.mousePosition);
    }

    public void CheckMousePos(Vector3 screenPos)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(screenPos);

        // Off the board. World y grows upward while rows grow downward.
        if (world.x < topLeft.x || world.x >= bottomRight.x || world.y > topLeft.y || world.y <= bottomRight.y)
            return;

        int col = (int)((world.x - topLeft.x) / ((bottomRight.x - topLeft.x) / dim));
        int row = (int)((topLeft.y - world.y) / ((topLeft.y - bottomRight.y) / dim));
        int id = row * dim + col;

        if (id == mapScript.GiveHeroId())
            return;

        if (GiveIdsOfTilesAroundHero().Contains(id))
            map[id].Compare(id, hero);
        else
            map[id].StartShake();
    }

    public List<int> GiveIdsOfTilesAroundHero()
    {
        int id = mapScript.GiveHeroId();
        int row = id / dim;
        int col = id % dim;

        List<int> ids = new List<int>();

        // Only cells on the board; left and right never wrap into the neighbouring row.
        if (row > 0)
            ids.Add(id - dim);
        if (row < dim - 1)
            ids.Add(id + dim);
        if (col > 0)
            ids.Add(id - 1);
        if (col < dim - 1)
            ids.Add(id + 1);

        return ids;
    }

    public void MoveHeroOnThisTile(int id)
    {
        int heroId = mapScript.GiveHeroId();
        // +-1 for a move along a row, +-dim for a move along a column.
        int step = id - heroId;

        map[id].AddToPool();
        map[id] = hero;
        hero.MoveToPos(mapScript.GiveMePosOfTile(id));

        // The cards behind the hero's old cell each slide one cell after him along the same line.
        // Cells are overwritten one by one, so the array never holds null: GiveRandomTile and the
        // trap sounds iterate it.
        int cur = heroId;
        while (CellBehindIsOnLine(cur, step))
        {
            map[cur] = map[cur - step];
            map[cur].MoveToPos(mapScript.GiveMePosOfTile(cur));
            cur -= step;
        }

        // The cell left empty at the edge gets a new card flying in.
        map[cur] = mapScript.GiveRandomTile();
        map[cur].MoveToPos(mapScript.GiveMePosOfTile(cur));

        GameController.inst.CheckForBlockadeAroundHero();
    }

    bool CellBehindIsOnLine(int cur, int step)
    {
        int behind = cur - step;
        if (behind < 0 || behind >= dim * dim)
            return false;
        // A step along a row must stay in that row (integer division gives the row).
        if (step == 1 || step == -1)
            return behind / dim == cur / dim;
        return true;
    }
}
