/*
 * Edit-mode component that draws a walkability grid as a flat mesh. It has one quad per cell, and
 * each quad's UVs pick a cell of an 8×8 atlas according to the cell's mark. Marks live in tiles,
 * indexed x*iHeight + y, the same order SetMesh emits quads in. SetShield relies on that order to
 * find a cell's four UVs at (x*iHeight + y)*4. SaveMesh and LoadMesh store the width, the height
 * and one byte per mark.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System; 

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
[ExecuteInEditMode]
public class Shield : MonoBehaviour {

	#region UVMark
	public static int UvWidth = 8;
	public static int UvHight = 8;
	/// <summary>
	/// This equals 1 / UvWidth, the size of one atlas cell in UV space.
	/// </summary>
	public static float UvSize = 0.125f;

	public static int Mark_UnWalk = 0;
	public static int Mark_Walk = 1;
	public static int Mark_Swim = 2;
	public static int Mark_DoorStart = 10;
	public static int Mark_DoorEnd = 40;
	public static int Mark_Max = UvHight*UvWidth;

	public static string ScenesPath = "Assets/Resources/Scenes/";
	//标记
	public int _brushsize = 1;
	public float _alpha = 1;

	#endregion

	/// <summary>
	/// 标记列表
	/// </summary>
	public List<int> tiles;

	//最大行数与列数
	public int iWidth = 0;
	public int iHeight = 0;

	/// <summary>
	/// 贴图制作类型
	/// </summary>
	public enum TileProp
	{
		/// <summary>
		/// The numbering follows the Mark constants: 0, 1 and 2 for unwalkable, walk and swim, and
		/// doors from 11 to 39, which stay inside Mark_DoorStart..Mark_DoorEnd.
		/// </summary>
		UnWalk, CanWalk, CanSwim, 
		Door_1 = 11, Door_2, Door_3, Door_4, Door_5,
		Door_6, Door_7, Door_8, Door_9, Door_10,
		Door_11, Door_12, Door_13, Door_14, Door_15,
		Door_16, Door_17, Door_18, Door_19, Door_20,
		Door_21, Door_22, Door_23, Door_24, Door_25, 
		Door_26, Door_27, Door_28, Door_29}

	/// <summary>
	/// Door marks above 10 move to atlas cell tile - 11. Every other mark is mirrored to 64 - tile
	/// first. Examples: Door_1 (11) gives cell 0, UV (0,0); Mark_Walk (1) gives 63, cell 62, UV
	/// (0.75, 0.875); Mark_UnWalk gives cell 63. The corner order matches the vertex order in
	/// SetMesh.
	/// </summary>
	public static void Tile2UV(int tile, ref List<Vector2> uvs)
	{
		//(0,0),(x,0),(0,y),(x,y)
		if(tile > Mark_DoorStart) {
			tile -= Mark_DoorStart;
		} else {
			//其他MARK反转下,便于3D扣地查看动态贴图数ItemAsset.iconIndex等
			tile = Mark_Max - tile;
		}
		float x = (tile - 1) % UvWidth * UvSize;
		float y = (tile - 1) / UvWidth * UvSize;
		uvs.Add(new Vector2(x, y));
		uvs.Add(new Vector2(x + UvSize, y));
		uvs.Add(new Vector2(x, y + UvSize));
		uvs.Add(new Vector2(x + UvSize, y + UvSize));
	}

	/// <summary>
	/// Same mapping, but it overwrites four consecutive entries starting at index, so the array
	/// needs index+3 in range.
	/// </summary>
	public static void Tile2UV(int tile, int index, ref Vector2[] uvs)
	{
		//(0,0),(x,0),(0,y),(x,y)
		if(tile > Mark_DoorStart) {
			tile -= Mark_DoorStart;
		} else {
			//其他MARK反转下,便于3D扣地查看动态贴图数ItemAsset.iconIndex等
			tile = Mark_Max - tile;
		}
		float x = (tile - 1) % UvWidth * UvSize;
		float y = (tile - 1) / UvWidth * UvSize;
		uvs[index] = new Vector2(x, y);
		uvs[index + 1] = new Vector2(x + UvSize, y);
		uvs[index + 2] = new Vector2(x, y + UvSize);
		uvs[index + 3] = new Vector2(x + UvSize, y + UvSize);
	}

	/// <summary>
	/// 保存Mesh信息
	/// </summary>
	/// <param name="filePath"></param>
	public void SaveMesh(string filePath) {
		#region Write File

		if (tiles.Count == 0) {
			Debug.LogError("请先加载或生成数据");
			return;
		}
		// Stored in the same x*iHeight + y order, so tiles must hold iWidth*iHeight entries.
		char[] tilesArr = new char[iWidth * iHeight];
		for (int i = 0; i < iWidth; i++) {
			for (int j = 0; j < iHeight; j++) {
				int k = i * iHeight + j;
				tilesArr[k] = (char)(tiles[k]);
			}
		}
		// OpenOrCreate does not truncate, so a longer existing file keeps its old tail. LoadMesh
		// reads only the header and width*height bytes, so that tail is ignored.
		FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		BinaryWriter wr = new BinaryWriter(fs);
		wr.Write(iWidth);
		wr.Write(iHeight);
		// BinaryWriter encodes chars as UTF-8, one byte each below 128, which is what lets
		// LoadMesh read one byte per mark.
		wr.Write(tilesArr);

		fs.Close();
		wr.Close();
		#endregion
	}

	/// <summary>
	/// 加载Mesh信息
	/// </summary>	
	/// <param name="filePath"></param>
	public void LoadMesh(string filePath)
	{
		#region Write File

		byte[] bytesArr = File.ReadAllBytes(filePath);
		int index = 0;

		int _iWidth = BitConverter.ToInt32(bytesArr, index);
		index += sizeof(int);
		int _iHeight = BitConverter.ToInt32(bytesArr, index);
		index += sizeof(int);

		byte[] tilesByte = new byte[_iWidth * _iHeight];
		// A file shorter than the header plus width*height bytes makes Array.Copy throw.
		Array.Copy(bytesArr, index, tilesByte, 0, _iWidth * _iHeight);
		List<int> _tiles = new List<int>();
		for (int j = 0;j < _iWidth * _iHeight; j++) {
			_tiles.Add(tilesByte[j]);
		}

		SetMesh(_iWidth, _iHeight,_tiles);

		#endregion
	}

	/// <summary>
	/// Fills every cell with one mark, using the current iWidth and iHeight; zero sizes give an
	/// empty mesh.
	/// </summary>
	public void GenerateMesh(TileProp tile)
	{
		List<int> _tiles = new List<int>();
		for (int i = 0; i < iWidth * iHeight; i++) {
			_tiles.Add((int)tile);
		}
		SetMesh(iWidth,iHeight,_tiles);
	}

	public void SetMesh(int width, int height,List<int> tiles)
	{
		int triangleCounter = 0;
		List<Vector2> _uvs = new List<Vector2>();
		List<Vector3> vertices = new List<Vector3>();
		List<int> _triangles = new List<int>();
		this.tiles = tiles;
		iWidth = width;
		iHeight = height;
		
		Mesh mesh = new Mesh();
		mesh.name = "Shield";
		
		// Quads share no vertices, so each cell can take its own UVs. Cell (x,y) spans x..x+1 and
		// y..y+1 in local XZ at height 0.1, and its vertices start at (x*height + y)*4.
		for(int x=0;x<width;x++)
		{
			for(int y=0;y<height;y++)
			{
				vertices.Add(new Vector3(x,0.1f,y));
				vertices.Add(new Vector3(x+1,0.1f,y));
				vertices.Add(new Vector3(x,0.1f,y+1));
				vertices.Add(new Vector3(x+1,0.1f,y+1));
				
				Tile2UV(tiles[x*height+y], ref _uvs);

				_triangles.Add(triangleCounter);
				_triangles.Add(triangleCounter+2);
				_triangles.Add(triangleCounter+1);
				_triangles.Add(triangleCounter+1);
				_triangles.Add(triangleCounter+2);
				_triangles.Add(triangleCounter+3);
				
				triangleCounter+=4;
			}
		}
		mesh.vertices = vertices.ToArray();
		mesh.triangles = _triangles.ToArray();

		mesh.uv = _uvs.ToArray();

		mesh.RecalculateNormals();
		mesh.Optimize();

		// The same mesh instance is shared by the filter and the collider, so edits through one
		// show in the other.
		this.GetComponent<MeshFilter>().sharedMesh = mesh;
		this.GetComponent<MeshCollider>().sharedMesh = mesh;

	}
	
	/// <summary>
	/// The rect is in cell units and is truncated to ints. Cells outside the mesh are skipped, and
	/// the column bounds stop a y outside 0..iHeight-1 from spilling into the next column. Example:
	/// with iHeight 10, the cell x=2, y=12 gives 128, which is ≥ 120, so it is skipped.
	/// </summary>
	public void SetShield(TileProp tile, Rect rect)
	{
		Vector2[] uvs = this.GetComponent<MeshFilter>().sharedMesh.uv;
		int posx = (int)rect.x;
		int posy = (int)rect.y;
		int sizex = (int)rect.width;
		int sizey = (int)rect.height;
		int length = uvs.Length;
		for(int x = posx; x < posx + sizex; x++) 
		{
			for(int y = posy; y < posy + sizey; y++) 
			{
				int tmp = (x * iHeight + y) * 4;
				if(tmp >= length || tmp < 0 || tmp >= (x + 1) * iHeight * 4 || tmp < x * iHeight * 4 ) continue;

				Tile2UV((int)tile, tmp, ref uvs);
	   			// Keeps tiles in step with the UVs so that a later SaveMesh writes the painted
	   			// marks.
	   			tiles[tmp / 4] = (int)tile;
			}
		}
		// Mesh.uv returns a copy, so the edits only take effect when the array is assigned back.
		this.GetComponent<MeshFilter>().sharedMesh.uv = uvs;
	}

	public void SetAlpha(float alpha)
	{
		float a = alpha;
		// This changes the shared material, so every renderer that uses it changes too.
		Color tempcolor = GetComponent<MeshRenderer>().sharedMaterial.color;
		tempcolor.a = a;
		GetComponent<MeshRenderer>().sharedMaterial.color = tempcolor;
	}

	public void RePain()
	{
		//重绘
		if (GetComponent<MeshFilter>().sharedMesh != null) {
			Vector2[] uvs = this.GetComponent<MeshFilter>().sharedMesh.uv;
			this.GetComponent<MeshFilter>().sharedMesh.uv = uvs;
		}
	}

	public Mesh GetMeshClone()
	{
		// Returns a separate Mesh copied from the collider's shared mesh, so changes to the copy
		// leave the grid mesh untouched.
		Mesh smesh = (Mesh)Mesh.Instantiate(this.GetComponent<MeshCollider>().sharedMesh, transform.position, transform.rotation);	
		return smesh;
	}
}
