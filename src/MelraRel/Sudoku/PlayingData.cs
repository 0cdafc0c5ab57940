/*
 * Carries a single two-dimensional integer grid, left null until assigned.
 */
namespace MelraRel.Sudoku
{
	using Microsoft.Xna.Framework;

	public class PlayingData
	{
		public PlayingData()
		{

		}
		public int[,] GameGrid;
	}
}
