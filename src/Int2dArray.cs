/*
 * Stores a fixed-size grid of ints row-major in one flat array, as m[row * x + col], with x as
 * width and y as height. The methods read, fill and shuffle the whole grid, flat segments, rows,
 * columns, diagonals and rectangles. Each one turns grid coordinates into flat indexes the same
 * way. None of them checks its arguments against the grid size.
 */
using System;
using UnityEngine;

[Serializable]
public class Int2dArray
{

    /// <summary>
    /// Every constructor sets this to x * y, the size of m.
    /// </summary>
    public int length;
    public int x;
    public int y;


    public int[] m;


    #region constructors

    public Int2dArray(int width, int height)
    {
        x = width;
        y = height;

        length = y * x;

        m = new int[y * x];
    }

    public Int2dArray(int width, int height, int fillValue)
    {
        x = width;
        y = height;

        length = y * x;

        m = new int[y * x];

        for (int i = 0; i < length; i++)
            m[i] = fillValue;
    }

    public Int2dArray(int width, int height, int startingValue, FillOp operation)
    {
        x = width;
        y = height;

        length = y * x;

        m = new int[y * x];

        // Each cell gets the current value, then operation updates it. E.g. start 0 with an
        // increment op fills 0, 1, 2 and so on.
        int value = startingValue;
        for (int i = 0; i < length; i++)
        {
            m[i] = value;
            operation(ref value);
        }

    }

	#endregion constructors


    //Operacion de llenado personalizado
    //suele tomar un valor mutable de referencia y modificarlo
    //algunos ejemplos:
    //  ref => ref++;
    //  ref =>  if(ref > 3) ref = 0
    public delegate void FillOp(ref int value);

	#region set overrides

    public int this[int index]
    {
        get { return m[index]; }
        set { m[index] = value; }
    }

    /// <summary>
    /// Takes the row first. E.g. with width 4, [2,1] is m[9].
    /// </summary>
    public int this[int y, int x]
    {
        get { return m[y * this.x + x]; }
        set { m[y * this.x + x] = value; }
    }

	#endregion set overrides

    #region partition methods

    /// <summary>
    /// Copies size cells from flat index start onward; row boundaries are not respected, so a
    /// segment can run into the next row.
    /// </summary>
    public int[] Get(int start, int size)
    {
        int[] newSegment = new int[size];

        for (int i = 0; i < size; i++)
            newSegment[i] = m[start + i];

        return newSegment;
    }

    public int[] GetSegment(int start, int size)
    {
        return Get(start, size);
    }

    public int[] GetRow(int row)
    {
        return Get(row * x, x);
    }

    /// <summary>
    /// Steps by the width. E.g. with width 3, column 1 reads m[1], m[4], m[7] and so on, for y
    /// rows.
    /// </summary>
    public int[] GetCol(int col)
    {
        int[] newSegment = new int[y];

        for (int i = 0; i < y; i++)
            newSegment[i] = m[i * x + col];

        return newSegment;
    }

	public enum Direction { Left, Right, Up, Down }

    /// <summary>
    /// A diagonal stops at whichever edge comes first.
    /// </summary>
    int DiagonalSize(int row, int col, Direction vertical, Direction horizontal)
    {
        // Steps until the nearer edge. E.g. on a grid 5 wide and 4 tall, from row 1 col 3 going
        // Down/Right: min(4-1-1=2, 5-1-3=1)+1 = 2 cells.
        return Mathf.Min(vertical == Direction.Down ? y - 1 - row : row, horizontal == Direction.Right ? x - 1 - col : col) + 1;
    }

    public int[] GetDiagonal(int row, int col, int value, Direction vertical = Direction.Down, Direction horizontal = Direction.Right)
    {
        // One diagonal step moves a row (±x) and a column (±1) in the flat array. E.g. width 5
        // Up/Left steps by -6.
        int ind_offset = vertical == Direction.Down ? x : -x;
        ind_offset += horizontal == Direction.Right ? 1 : -1;

        int start_index = row * x + col;

        int size = DiagonalSize(row, col, vertical, horizontal);

        int[] newSegment = new int[size];

        for (int i = 0; i < size; i++)
        {
            newSegment[i] = m[i * ind_offset + start_index];
        }

        return newSegment;

    }
        
    /// <summary>
    /// col and row are the top-left corner; the result is the rectangle read row by row.
    /// </summary>
    public int[] GetRect1d(int col, int row, int width, int height)
    {
        int[] rect = new int[width * height];
        int index = 0;

        for (int i = 0; i < height; i++)
            for (int j = 0; j < width; j++) 
            {
                rect[index] = m[(row + i) * x + col + j];
                index++;
            }
                

        return rect;
    }

    /// <summary>
    /// Same cells as GetRect1d, but indexed [row, column] relative to the rectangle's corner.
    /// </summary>
    public int[,] GetRect2d(int col, int row, int width, int height)
    {
        int[,] rect = new int[height,width];

        for (int i = 0; i < height; i++)
            for (int j = 0; j < width; j++)
                rect[i, j] = m[(row + i) * x + col + j];

        return rect;
    }
		


    /// <summary>
    /// Fills flat indexes start to start+size-1, crossing rows as needed.
    /// </summary>
    public void Set(int start, int size, int value)
    {
        for (int i = start; i < start + size; i++)
            m[i] = value;
    }

    public void SetAll(int value)
    {
        Set(0, length, value);
    }

    public void SetSegment(int start, int size, int value)
    {
        Set(start, size, value);
    }

    public void SetRow(int row, int value)
    {
        Set(row * x, x, value);
    }

    public void SetCol(int col, int value)
    {

        for (int i = 0; i < y; i++)
            m[i * x + col] = value;
    }

    /// <summary>
    /// Writes as many cells as GetDiagonal reads, up to the first edge.
    /// </summary>
    public void SetDiagonal(int row, int col, int value, Direction vertical = Direction.Down, Direction horizontal = Direction.Right)
    {
        int ind_offset = vertical == Direction.Down? x: -x;
        ind_offset += horizontal == Direction.Right? 1: -1;

        int start = row * x + col;
        int size = DiagonalSize(row, col, vertical, horizontal);
        for (int i = 0; i < size; i++)
            m[start + i * ind_offset] = value;
    }

    public void SetRect(int col, int row, int width, int height, int value)
    {
        for (int i = 0; i < height; i++)
            for (int j = 0; j < width; j++)
                m[(row + i) * x + col + j] = value;
    }

    /// <summary>
    /// Each position swaps with a random position in the same segment. Unity's int Random.Range
    /// excludes its upper bound, so rnd stays inside.
    /// </summary>
    public void Shuffle(int start, int size)
    {
        for (int i = start; i < start + size; i++)
        {
            int rnd = UnityEngine.Random.Range(start, start + size);
            int swap = m[rnd];

            m[rnd] = m[i];
            m[i] = swap;
        }
    }

    public void ShuffleAll()
    {
        Shuffle(0, length);
    }

    public void ShuffleSegment(int start, int size)
    {
        Shuffle(start, size);
    }

    public void ShuffleRow(int row)
    {
        Shuffle(row * x, x);
    }

    /// <summary>
    /// Same swap scheme over the column's y cells, so values never leave the column.
    /// </summary>
    public void ShuffleCol(int col)
    {

        for (int i = 0; i < y; i++)
        {
            int ind = i * x + col;
            int rnd = UnityEngine.Random.Range(0, y) * x + col;
            int swap = m[rnd];

            m[rnd] = m[ind];
            m[ind] = swap;
        }
    }

    public void ShuffleDiagonal(int row, int col, Direction vertical = Direction.Down, Direction horizontal = Direction.Right)
    {
        int ind_offset = vertical == Direction.Down ? x : -x;
        ind_offset += horizontal == Direction.Right ? 1 : -1;

        int start_index = row * x + col;

        int size = DiagonalSize(row, col, vertical, horizontal);

        for (int i = 0; i < size; i++)
        {
            int ind = i * ind_offset + start_index;
            // rnd is a random step along the same diagonal, so values stay on it.
            int rnd = UnityEngine.Random.Range(0, size) * ind_offset + start_index;
            int swap = m[rnd];

            m[rnd] = m[ind];
            m[ind] = swap;
        }
    }

    /// <summary>
    /// Unlike GetRect and SetRect, the argument order here is row, col, height, width.
    /// </summary>
    public void ShuffleRect(int row, int col, int height, int width)
    {
        for (int i = 0; i < height; i++)
            for (int j = 0; j < width; j++)
            {
                int ind = (row + i) * x + col + j;
                int rnd = (row + UnityEngine.Random.Range(0, height)) * x + UnityEngine.Random.Range(0, width) + col;
                int swap = m[rnd];

                m[rnd] = m[ind];
                m[ind] = swap;
            }
        
    }

    #endregion partition methods

    #region print methods

    /// <summary>
    /// Flat dump with a space after each value, e.g. "1 2 3 ".
    /// </summary>
    public string Stringify1Line()
    {
        string s = string.Empty;

        for (int i = 0; i < length; i++)
            s += m[i] + " ";

        return s;
    }

    /// <summary>
    /// One line per row, ending with the platform newline.
    /// </summary>
    public string Stringify()
    {
        string s = string.Empty;

        string newLine = Environment.NewLine;

        for (int i = 0; i < y; i++)
        {
            for (int j = 0; j < x; j++)
                s += m[i * x + j] + " ";

            s += newLine;
        }

        return s;
    }

    #endregion

}
