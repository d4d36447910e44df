namespace LotuserLib
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// One cell of the board. The id and the active flag move between cells as the board closes up;
    /// the row, column and pixel position stay with the cell.
    /// </summary>
    public class CTile
    {
        public int m_nId;
        public string m_sName;
        public bool isActived;
        public bool isHintActived;
        public bool isPressed;
        public int m_nRow;
        public int m_nCol;
        public Point m_pPos;
    }
}
