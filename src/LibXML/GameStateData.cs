using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Qualatra;

namespace LibXML
{
	/// <summary>
	/// One block of a stored level: horizontal or not, its length in cells and its top/left cell
	/// (row * cols + col).
	/// </summary>
	public class BT
	{
		public bool iH;
		public int c;
		public int sI;
	}

	/// <summary>
	/// The level store. LoadData reads the levels saved under Application.persistentDataPath, or
	/// else the levels file that ships with the game (Constructor.xmlLevelsFile); SaveData writes
	/// the levels in memory back under Application.persistentDataPath.
	/// </summary>
	public class GameStateData
	{
		public static GameStateData instance = new GameStateData();

		public MD.SL myData = new MD.SL();

		static string SavePath
		{
			get { return Path.Combine(Application.persistentDataPath, Constructor.XML_LEVEL_NAME + ".xml"); }
		}

		public void LoadData()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MD.SL));
			if (File.Exists(SavePath)) {
				using (StreamReader reader = new StreamReader(SavePath))
					myData = (MD.SL)serializer.Deserialize(reader);
			} else if (null != Constructor.instance && null != Constructor.instance.xmlLevelsFile) {
				using (StringReader reader = new StringReader(Constructor.instance.xmlLevelsFile.text))
					myData = (MD.SL)serializer.Deserialize(reader);
			} else {
				myData = new MD.SL();
			}
		}

		public void SaveData()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(SavePath)));
			using (StreamWriter writer = new StreamWriter(SavePath))
				new XmlSerializer(typeof(MD.SL)).Serialize(writer, myData);
		}

		static MD.LD Find(int lvl)
		{
			return instance.myData.ls.Find(l => l.lN == lvl);
		}

		/// <summary>
		/// Stores the board as level lvl, replacing the blocks of a level with that number and
		/// keeping its solver targets. False when the board holds no main block.
		/// </summary>
		public bool ManageData(int lvl)
		{
			return ManageData(lvl, false);
		}

		/// <summary>
		/// With delete set, removes level lvl and tells whether there was one.
		/// </summary>
		public bool ManageData(int lvl, bool delete)
		{
			MD.LD ld = Find(lvl);
			if (delete)
				return myData.ls.RemoveAll(l => l.lN == lvl) > 0;

			Block main = Grid.instance.blocks.Find(b => null != b && b.isMain);
			if (null == main)
				return false;
			if (null == ld) {
				ld = new MD.LD();
				ld.lN = lvl;
				myData.ls.Add(ld);
			}
			ld.mB = ToBT(main);
			ld.bs.Clear();
			foreach (Block b in Grid.instance.blocks)
				if (null != b && b != main)
					ld.bs.Add(ToBT(b));
			return true;
		}

		static BT ToBT(Block b)
		{
			BT t = new BT();
			t.iH = b.direction == Block.DIRECTION.Horizontal;
			t.c = b.countCells;
			t.sI = b.ij[0];
			return t;
		}

		/// <summary>
		/// Adds the board, as block ids per cell with -1 for an empty one, to the solver targets of
		/// level lvl. False when the board is empty or no level lvl is stored.
		/// </summary>
		public bool SaveTargetBoardsSolver(int lvl)
		{
			MD.LD ld = Find(lvl);
			if (null == ld || 0 == Grid.instance.blocks.Count)
				return false;
			int[] board = new int[Grid.instance.rows * Grid.instance.cols];
			for (int i = 0; i < board.Length; i++)
				board[i] = -1;
			foreach (Block b in Grid.instance.blocks)
				foreach (int i in b.ij)
					board[i] = b.id;
			ld.tBS.Add(board);
			return true;
		}
	}
}

namespace LibXML.MD
{
	/// <summary>
	/// A stored level: its number, main block, other blocks and solver target boards.
	/// </summary>
	public class LD
	{
		public int lN;
		public BT mB;
		public List<BT> bs = new List<BT>();
		public List<int[]> tBS = new List<int[]>();
	}

	/// <summary>
	/// The stored levels, as the levels file holds them.
	/// </summary>
	[XmlRoot(Qualatra.Constructor.XML_LEVEL_NAME)]
	public class SL
	{
		public List<LD> ls = new List<LD>();
	}
}
