using UnityEngine;

namespace Bengine
{
	public static class MeshTools
	{
		/// <summary>
		/// One quad of a built mesh: corners bottom-left, top-left, bottom-right, top-right, with
		/// a uv and a second uv (uv2) set each spread from its min corner to its max corner.
		/// </summary>
		public class MeshPart
		{
			public Vector3[] vertices = new Vector3[4];
			public Vector2[] uv = new Vector2[4];
			public Vector2[] uv2 = new Vector2[4];

			/// <summary>
			/// A min uv above its max lays the texture reversed on that axis; rotateUV runs u
			/// along y and v along x instead.
			/// </summary>
			public void Generate(float xmin, float xmax, float ymin, float ymax, Vector2 uvMin, Vector2 uvMax, Vector2 uv2Min, Vector2 uv2Max, bool rotateUV)
			{
				vertices[0] = new Vector3(xmin, ymin, 0);
				vertices[1] = new Vector3(xmin, ymax, 0);
				vertices[2] = new Vector3(xmax, ymin, 0);
				vertices[3] = new Vector3(xmax, ymax, 0);
				SetCorners(uv, uvMin, uvMax, rotateUV);
				SetCorners(uv2, uv2Min, uv2Max, rotateUV);
			}

			private static void SetCorners(Vector2[] tab, Vector2 min, Vector2 max, bool rotate)
			{
				tab[0] = min;
				tab[1] = rotate ? new Vector2(max.x, min.y) : new Vector2(min.x, max.y);
				tab[2] = rotate ? new Vector2(min.x, max.y) : new Vector2(max.x, min.y);
				tab[3] = max;
			}

			/// <summary>
			/// Joins the parts into one mesh, two triangles a part, wound as Unity's front face
			/// seen from -z.
			/// </summary>
			public static Mesh CreateMeshFromParts(MeshPart[] parts)
			{
				Vector3[] vertices = new Vector3[parts.Length * 4];
				Vector2[] uv = new Vector2[parts.Length * 4];
				Vector2[] uv2 = new Vector2[parts.Length * 4];
				int[] triangles = new int[parts.Length * 6];
				for (int i = 0; i < parts.Length; i++)
				{
					parts[i].vertices.CopyTo(vertices, i * 4);
					parts[i].uv.CopyTo(uv, i * 4);
					parts[i].uv2.CopyTo(uv2, i * 4);
					int v = i * 4;
					int t = i * 6;
					triangles[t] = v;
					triangles[t + 1] = v + 1;
					triangles[t + 2] = v + 2;
					triangles[t + 3] = v + 2;
					triangles[t + 4] = v + 1;
					triangles[t + 5] = v + 3;
				}
				Mesh mesh = new Mesh();
				mesh.vertices = vertices;
				mesh.uv = uv;
				mesh.uv2 = uv2;
				mesh.triangles = triangles;
				mesh.RecalculateNormals();
				return mesh;
			}
		}

		/// <summary>
		/// A quad from (xmin, ymin) to (xmax, ymax) with the texture repeated uvWidth times across
		/// and uvHeight times up.
		/// </summary>
		public static Mesh CreateMesh(float xmin, float xmax, float ymin, float ymax, float uvWidth, float uvHeight, string name)
		{
			return CreateMesh(new Rect(xmin, ymin, xmax - xmin, ymax - ymin), new Rect(0, 0, uvWidth, uvHeight), name);
		}

		/// <summary>
		/// A quad over area whose uvs span the uv rect.
		/// </summary>
		public static Mesh CreateMesh(Rect area, Rect uv, string name)
		{
			MeshPart part = new MeshPart();
			part.Generate(area.xMin, area.xMax, area.yMin, area.yMax, new Vector2(uv.xMin, uv.yMin), new Vector2(uv.xMax, uv.yMax), Vector2.zero, Vector2.zero, false);
			Mesh mesh = MeshPart.CreateMeshFromParts(new MeshPart[] { part });
			mesh.name = name;
			return mesh;
		}
	}
}
