/*
 * Builds a grid terrain mesh with a road across it, places nav targets and marker cubes on the
 * road centre line and spawns AI cars that follow those points. Awake fills defaults, seeds
 * Unity's Random from the noise seed, and creates the trigger bounds, mesh components and a
 * four-colour material. GenerateTerrain has a VisibleRoad component fill the shared PolyData
 * grids. ShowPolyMesh then turns them into one mesh, rolls and spawns vehicles while the road is
 * drawn, and FindCameraPosition places the player and camera. Pressing P or calling RegenMap
 * reseeds and regenerates. An inspector change made after the first build redraws the existing
 * grids on the next Update.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.TerrainAi;
using UnityEngine;
using Random = UnityEngine.Random;


namespace Assets.Scripts.Terrain
{
    public class TerrainGenerator: MonoBehaviour
    {
        public static TerrainGenerator Instance;

        /// <summary>
        /// One AI car: where it spawns, its object once spawned, and the road points it collects
        /// while later road cells are drawn.
        /// </summary>
        public class VehicleData
        {
            public GameObject Obj;
            public Vector3 Position;
            public List<Vector3> AiPoints;
        }
        
        
        [SerializeField]
        public Noise PerlinNoise;

        [Header("Terrain Display")] 
        public int Width, Length;
        public float MountainModifer;
        public GameObject Player;
        public GameObject Camera;
        public Color[] ColorType;
        private Material _terrainMaterial;
        
        private MeshFilter _filter;
        private MeshRenderer _renderer;
        private MeshCollider _collider;

        /// <summary>
        /// Terrain and road cell grids of Width by Length, filled by VisibleRoad and read back when
        /// the mesh is built. A road cell is null where there is no road.
        /// </summary>
        private PolyData _meshData;
        private VisibleRoad _road;
        public Vector2 _position;
        private Vector3 _cameraPosition;

        /// <summary>
        /// Road centre points in drawing order, one per centre cell. The list is recreated before
        /// every build and refilled by DrawRoad.
        /// </summary>
        private List<Vector3> _navTargets;
        /// <summary>
        /// Marker cubes kept across rebuilds and reused by index. When a rebuild yields fewer
        /// targets, the extra cubes stay where they were.
        /// </summary>
        private List<GameObject> _roadMarkers;
        private List<VehicleData> _vehicles;

        
        /// <summary>
        /// Set after the first mesh is shown, so OnValidate only requests redraws once there is
        /// data to draw.
        /// </summary>
        private bool _ready;
        private bool _redraw;
        private bool _lockMovement;
        private bool _regen2;
        private bool _redrawRoad;
        private IntVector2 _cameraPos;
        private GameObject _areaExit;


        private void Awake()
        {
            Instance = this;

            // A zero size falls back to a 40 by 40 grid, and a spacing of zero or less becomes 1,
            // so the bounds and cell positions have real extent.
            if (Width == 0)
            {
                Width = 40;
            }

            if (Length == 0)
            {
                Length = 40;
            }

            if (PerlinNoise.HorizontalSpacing <= 0)
            {
                PerlinNoise.HorizontalSpacing = 1;
            }

            if (PerlinNoise.VerticalSpacing <= 0)
            {
                PerlinNoise.VerticalSpacing = 1;
            }
            
            _areaExit = new GameObject("Bounds");
            _areaExit.transform.parent = transform;
            BoxCollider col = _areaExit.gameObject.AddComponent<BoxCollider>();
            // The trigger box covers the grid minus a five-cell margin. At 40 by 40 with spacing 1
            // it is 35 by 150 by 35, centred at (20, 20, 20).
            col.center = new Vector3((Width * PerlinNoise.HorizontalSpacing) / 2, 20, (Length * PerlinNoise.VerticalSpacing) / 2);
            col.size = new Vector3((Width-5) * PerlinNoise.HorizontalSpacing, 150f, ((Length-5) * PerlinNoise.VerticalSpacing));
            col.isTrigger = true;
            
            _meshData = new PolyData()
            {
                Terrain = new PolyMeshData[Width, Length],
                Road = new PolyMeshData[Width, Length]
            };
            
            _filter = gameObject.AddComponent<MeshFilter>();
            _renderer = gameObject.AddComponent<MeshRenderer>();
            _collider = gameObject.AddComponent<MeshCollider>();

            _vehicles = new List<VehicleData>();
            // A zero seed is replaced by the current tick count, so unseeded runs differ.
            // Reseeding Random from it makes the noise offset and the random modifier repeatable
            // for a given seed.
            if (PerlinNoise.Seed == 0)
            {
                PerlinNoise.Seed = (int) System.DateTime.UtcNow.Ticks;
            }
            Random.InitState(PerlinNoise.Seed);
            PerlinNoise.Offset = new Vector2(Random.Range(-100000, 100000), Random.Range(-100000, 1000000));
            // A modifier that is not positive is drawn from 0..1 using the seeded Random.
            if (MountainModifer <= 0)
            {
                MountainModifer = Random.Range(0, 1f);
            }
            
            _position = Vector2.zero;
            _road = gameObject.AddComponent<VisibleRoad>();
            
            _terrainMaterial = CreateMaterial();
        }

        private Material CreateMaterial()
        {
            // Builds a 50 by 50 point-filtered texture split into quadrants coloured
            // ColorType[0..3], so cells choose their colour through their UVs. j past 25 adds 1
            // and i past 25 adds 2, so i = 30, j = 10 gets ColorType[2]. Index 25 still falls in
            // the low half, which makes the halves 26 and 24 pixels. ColorType needs at least four
            // entries.
            int tileSize = 25;
            Color[] colors = new Color[(tileSize * 2) * (tileSize * 2)];
            for (int i = 0; i < tileSize * 2; i++)
            {
                for (int j = 0; j < tileSize * 2; j++)
                {
                    int type = 0;
                    if (j > tileSize)
                    {
                        type = 1;
                    }

                    if (i > tileSize)
                    {
                        type += 2;
                    }

                    colors[i * (tileSize * 2) + j] = ColorType[type];
                }
            }
            Texture2D col = new Texture2D(tileSize * 2, tileSize * 2, TextureFormat.ARGB32, false);
            col.filterMode = FilterMode.Point;
            col.SetPixels(colors);
            col.Apply();
            Material mat = new Material(Shader.Find("Standard"))
            {
                mainTexture = col
            };
            return mat;
        }
        
        private void Start()
        {
            // The list must exist before the first GenerateTerrain, because DrawRoad indexes into
            // it.
            _roadMarkers = new List<GameObject>();
            GenerateTerrain();
        }

        private void OnValidate()
        {
            if (!_ready)
            {
                return;
            }
            _redraw = true;
        }

        private void ShowPolyMesh(PolyData data)
        {

            // Cars from the previous build are destroyed. DrawRoad rolls a fresh set into
            // _vehicles, so every rebuild re-spawns traffic.
            for (int i = 0; i < _vehicles.Count; i++)
            {
                Destroy(_vehicles[i].Obj);
            }
            _vehicles.Clear();
            
            // Terrain quads go in first and road quads after, all in one vertex list. Both Draw
            // methods therefore take their index base from vertices.Count.
            List<Vector3> vertices = new List<Vector3>();
            List<int> tris = new List<int>();
            List<Vector2> uv = new List<Vector2>();
            
            DrawTerrain(vertices, tris, uv,  data.Terrain);
            DrawRoad(vertices, tris, uv,  data.Road);
            
            Mesh mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = tris.ToArray();
            mesh.uv = uv.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateTangents();
            Destroy(_filter.mesh);
            _filter.mesh = mesh;
            _renderer.material = _terrainMaterial;
            // The collider uses the same mesh, so road and terrain surfaces are both solid.
            _collider.sharedMesh = mesh;

            // Vehicles spawn only after DrawRoad has filled their positions and AI points.
            SpawnVehicles();
            _ready = true;
        }

        private void DrawTerrain(List<Vector3> vertices, List<int> tris, List<Vector2> uv, PolyMeshData[,] terrain)
        {
            Vector3 yOffset = Vector3.zero;
            
            for (int y = 0; y < Length; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    yOffset = Vector3.zero;
                    // Only this cell's four corners are shifted, so a type 4 cell becomes a sunken
                    // quad.
                    if (terrain[x, y].Type == 4)
                    {
                        // add river line vertices
                        yOffset = new Vector3(0f, -1.5f, 0f);
                    }

                    int idx = vertices.Count;
                    Vector3 bl = terrain[x, y].BottomLeft;
                    Vector3 tl = terrain[x, y].TopLeft;
                    Vector3 tr = terrain[x, y].TopRight;
                    Vector3 br = terrain[x, y].BottomRight;
                    
                    // The quad keeps its own TopRight and takes its other corners from neighbours'
                    // TopRight where they exist. bl comes from the diagonal cell at x-1, y-1, tl
                    // from the cell at x-1, and br from the cell at y-1. On row 0 and column 0 the
                    // cell's own corners stay.
                    if (x > 0 && y > 0)
                    {
                        bl = terrain[x - 1, y - 1].TopRight;
                    }
                    if (x > 0)
                    {
                        tl = terrain[x - 1, y].TopRight;
                    }
                    if (y > 0)
                    {
                        br = terrain[x, y - 1].TopRight;
                    }
                    
                    // Each cell adds four vertices of its own in the order bl, tl, tr, br, and two
                    // triangles: idx, idx+1, idx+2 and idx, idx+2, idx+3.
                    vertices.Add(bl+yOffset);
                    vertices.Add(tl+yOffset);
                    vertices.Add(tr+yOffset);
                    vertices.Add(br+yOffset);
                    tris.Add(idx);
                    tris.Add(idx+1);
                    tris.Add(idx+2);
                    tris.Add(idx);
                    tris.Add(idx+2);
                    tris.Add(idx+3);
                    uv.Add(terrain[x, y].blUv);
                    uv.Add(terrain[x, y].tlUv);
                    uv.Add(terrain[x, y].trUv);
                    uv.Add(terrain[x, y].brUv);
                    
                }
            }
        }

        private void DrawRoad(List<Vector3> vertices, List<int> tris, List<Vector2> uv, PolyMeshData[,] road)
        {
            // Clearing here means _navTargets holds only the centres drawn in this pass, in
            // row-by-row order.
            _navTargets.Clear();
            
            Vector3 roadLift = new Vector3(0f, 0.05f, 0f);
            for (int y = 0; y < Length; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if (road[x, y] == null)
                    {
                        continue;
                    }
                    
                    int idx = vertices.Count;
                    Vector3 bl = road[x, y].BottomLeft;
                    Vector3 tl = road[x, y].TopLeft;
                    Vector3 tr = road[x, y].TopRight;
                    Vector3 br = road[x, y].BottomRight;
                    
                    // Road corners are pulled onto neighbouring road cells so edges meet them. br
                    // goes to the right cell's BottomLeft, and tr to the upper-right cell's
                    // BottomLeft. Failing that, tr goes to the right cell's TopLeft, and then to
                    // the upper cell's BottomRight.
                    if (x+1 < Width && road[x + 1, y] != null)
                    {
                        br = road[x + 1, y].BottomLeft;
                    }

                    if (x + 1 < Width && y +1 < Length && road[x + 1, y + 1] != null)
                    {
                        tr = road[x+1, y+1].BottomLeft;
                    }
                    else
                    {
                        if (x +1 < Width && road[x + 1, y] != null)
                        {
                            tr = road[x + 1, y].TopLeft;
                        }

                        // When both the right and the upper cell exist, this later assignment is
                        // the one kept.
                        if (y + 1 < Length && road[x, y + 1] != null)
                        {
                            tr = road[x, y+1].BottomRight;
                        }
                    }

                    // tl goes to the upper cell's BottomLeft, or, when that is empty, to the
                    // upper-left cell's BottomRight.
                    if (y+1 < Length && road[x, y + 1] != null)
                    {
                        tl = road[x, y + 1].BottomLeft;
                    }else if (x - 1 >= 0 && y + 1 < Length && road[x - 1, y + 1] != null)
                    {
                        tl = road[x - 1, y + 1].BottomRight;
                    }


                    // Find the centre point of each square if its the road
                    // then add it to a list of NavTargets. This should be small enough to use
                    // simple distance calc to find the closest current nav target

                    if (road[x, y].Center)
                    {
                        // The centre is the mean of the four lifted corners, taken after the
                        // neighbour adjustments above.
                        Vector3 centre = (bl + roadLift) * 0.25f;
                        centre += (tl + roadLift) * 0.25f;
                        centre += (tr + roadLift) * 0.25f;
                        centre += (br + roadLift) * 0.25f;
                        road[x, y].CenterPosition = centre;
                        _navTargets.Add(centre);
                        
                        // A new cube is created only when this build has more targets than cubes
                        // already exist. Each cube is turned to face the previous centre.
                        if (_roadMarkers.Count < _navTargets.Count)
                        {
                            GameObject vis = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            vis.transform.localScale = new Vector3(0.5f, 0.25f, 1f);
                            vis.transform.position = centre;
                            if (_navTargets.Count > 1)
                            {
                                vis.transform.LookAt(_navTargets[_navTargets.Count-2]);
                            }
                            _roadMarkers.Add(vis);
                            vis.transform.parent = transform;
                        }
                        else
                        {
                            GameObject vis = _roadMarkers[_navTargets.Count -1];
                            vis.transform.position = centre;
                            vis.transform.parent = transform;
                            if (_navTargets.Count > 1)
                            {
                                vis.transform.LookAt(_navTargets[_navTargets.Count-2]);
                            }
                        }

                        // Every vehicle rolled so far gets this centre as its next AI point,
                        // raised 2 and jittered by the integer Range, which gives -2..1 in x and
                        // z. A vehicle added below only collects points from later centres.
                        for (int i = 0; i < _vehicles.Count; i++)
                        {
                            _vehicles[i].AiPoints.Add(centre + new Vector3(Random.Range(-2, 2), 2, Random.Range(-2, 2)));
                        }
                        // Past row 15, each centre has a 24 in 100 chance of adding a car, since
                        // the roll is 0..99 and must exceed 75. The car sits 5 up with an integer
                        // offset of -50..49 in x and z.
                        if (y > 15 && Random.Range(0, 100) > 75)
                        {
                            _vehicles.Add(new VehicleData()
                            {
                                Position = centre + new Vector3(Random.Range(-50, 50), 5, Random.Range(-50, 50)),
                                AiPoints = new List<Vector3>()
                            });
                        }

                    }

                    
                    
                    // Road quads are lifted 0.05 so they sit just above the terrain surface
                    // beneath them.
                    vertices.Add(bl+roadLift);
                    vertices.Add(tl+roadLift);
                    vertices.Add(tr+roadLift);
                    vertices.Add(br+roadLift);
                    tris.Add(idx);
                    tris.Add(idx+1);
                    tris.Add(idx+2);
                    tris.Add(idx);
                    tris.Add(idx+2);
                    tris.Add(idx+3);
                    uv.Add(road[x, y].blUv);
                    uv.Add(road[x, y].tlUv);
                    uv.Add(road[x, y].trUv);
                    uv.Add(road[x, y].brUv);
                    
                    
                    // create merging tris
                    if (y > 0 && road[x, y - 1] == null)
                    {
                        if (x + 1 < Width && road[x + 1, y - 1] != null)
                        {
                            Vector3 lft = road[x, y].TopRight;
                            if (road[x + 1, y] != null)
                            {
                                lft = road[x + 1, y].BottomLeft;
                            }
                            CreateMergingTri(vertices, tris, uv, lft, road[x+1,y-1].BottomLeft, road[x,y].BottomLeft);
                        }
                        else if (x - 1 >= 0 && road[x-1, y-1] != null)
                        {
                            CreateMergingTri(vertices, tris, uv, road[x,y].BottomRight, road[x-1,y-1].BottomRight, road[x,y].BottomLeft);
                        }
                    }

                    if (y + 1 < Length && road[x, y + 1] == null)
                    {
                        if (x + 1 < Width && road[x + 1, y + 1] != null)
                        {
                            Vector3 lft = road[x + 1, y + 1].TopLeft;
                            if (x + 1 < Width && y +2 < Length && road[x + 1, y + 2] != null)
                            {
                                lft = road[x + 1, y + 2].BottomLeft;
                            }
                            CreateMergingTri(vertices, tris, uv, lft, road[x+1,y+1].BottomLeft, road[x,y].TopLeft);
                        }
                        else if (x - 1 >= 0 && road[x-1, y+1] != null)
                        {
                            CreateMergingTri(vertices, tris, uv, road[x,y].TopRight, road[x-1,y+1].BottomRight, road[x-1,y+1].TopRight);
                        }
                    }

                }
            }
        }

        private void CreateMergingTri(List<Vector3> vertices, List<int> tris, List<Vector2> uv, Vector3 topLeft, Vector3 bottomLeft, Vector3 left)
        {
            // Uses the same 0.05 lift as road quads. The fixed UVs lie in the texture's high-u,
            // high-v quadrant, which the material fills with ColorType[3].
            Vector3 roadLift = new Vector3(0f, 0.05f, 0f);
            int idx = vertices.Count;
            vertices.Add(left + roadLift);
            vertices.Add(topLeft + roadLift);
            vertices.Add(bottomLeft + roadLift);
            tris.Add(idx);
            tris.Add(idx + 1);
            tris.Add(idx + 2);
            uv.Add(new Vector2(0.55f, 0.95f));
            uv.Add(new Vector2(0.95f, 0.95f));
            uv.Add(new Vector2(0.95f, 0.55f));
            
        }


        private void Update()
        {
            // P picks a new seed from the tick count and rebuilds everything, including the road
            // layout.
            if (Input.GetKeyDown(KeyCode.P))
            {
                PerlinNoise.Seed = (int) System.DateTime.UtcNow.Ticks;
                GenerateTerrain();
                return;
            }
            if (!_redraw)
            {
                return;
            }
            // The redraw path rebuilds the mesh from the grids already in _meshData without
            // calling VisibleRoad again. Random is reseeded first.
            _navTargets = new List<Vector3>();
            Random.InitState(PerlinNoise.Seed);
            PerlinNoise.Offset = new Vector2(Random.Range(-100000, 100000), Random.Range(-100000, 1000000));
            ShowPolyMesh(_meshData);
            _redraw = false;
        }

        private void GenerateTerrain()
        {
            _navTargets = new List<Vector3>();
            Random.InitState(PerlinNoise.Seed);
            PerlinNoise.Offset = new Vector2(Random.Range(-100000, 100000), Random.Range(-100000, 1000000));
            
            // DrawRoad clears and refills _navTargets during ShowPolyMesh, so afterwards the list
            // holds the drawn road centres.
            _road.CreatePolyTerrain(_meshData, Width, Length, _position, PerlinNoise, _navTargets, MountainModifer, false);
            ShowPolyMesh(_meshData);

            // The player is placed after the mesh and its collider are in place.
            FindCameraPosition(_meshData);

        }
        
        private void ShiftMapData()
        {
            // Moves the upper half of the grid into the lower half, shifting positions back along
            // z by half the grid length. With Length 40 and vertical spacing 1, row 20 moves to
            // row 0, 20 units back. Road cells in the upper half are nulled, while upper terrain
            // cells keep their values.
            int off = Length / 2;
            float lengthOffset = off * PerlinNoise.VerticalSpacing;
            for (int y = 0; y < off; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    _meshData.Terrain[x, y] = ModifyPoints(_meshData.Terrain[x, y+off], lengthOffset);
                    if (_meshData.Road[x, y + off] == null)
                    {
                        _meshData.Road[x, y] = null;
                    }
                    else
                    {
                        _meshData.Road[x, y] = ModifyPoints(_meshData.Road[x, y+off], lengthOffset);
                        _meshData.Road[x, y + off] = null;
                    }
                }
            }

            // The noise offset advances by the number of rows moved, not by world units.
            PerlinNoise.Offset += new Vector2(0, off);
        }

        /// <summary>
        /// Returns a new cell with every field copied and all positions, including the centre,
        /// moved back along z. The passed cell is not altered.
        /// </summary>
        private PolyMeshData ModifyPoints(PolyMeshData cell, float lengthOffset)
        {
            Vector3 offset = new Vector3(0, 0, -lengthOffset);
            PolyMeshData modifyedCell = new PolyMeshData()
            {
                BottomLeft = cell.BottomLeft + offset,
                BottomRight = cell.BottomRight + offset,
                TopLeft = cell.TopLeft + offset,
                TopRight = cell.TopRight + offset,
                CenterPosition = cell.CenterPosition + offset,
                Height = cell.Height,
                Type = cell.Type,
                Center = cell.Center,
                blUv = cell.blUv,
                brUv = cell.brUv,
                tlUv = cell.tlUv,
                trUv = cell.trUv,
                brIndex = cell.brIndex,
                trIndex = cell.trIndex,
                tlIndex = cell.tlIndex,
                blIndex = cell.blIndex
            };
            return modifyedCell;
        }

        /// <summary>
        /// Moves the camera toward the nav target just after the nearest one, 1.5 units above it,
        /// at 100 units per second.
        /// </summary>
        private void UpdateCamera()
        {
            if (_lockMovement)
            {
                return;
            }
            
            float lowest = float.MaxValue;
            int closest = -1;
            for (int i = 0; i < _navTargets.Count; i++)
            {
                float dist = Vector3.Distance(Camera.transform.position, _navTargets[i]);
                if (dist >= lowest)
                {
                    continue;
                }

                closest = i;
                lowest = dist;
            }

            if (closest == -1)
            {
                return;
            }

            // When the nearest target is the last one, there is no next point to move toward.
            if (closest + 1 >= _navTargets.Count)
            {
                return;
            }
            Camera.transform.position = Vector3.MoveTowards(Camera.transform.position, _navTargets[closest+1] + new Vector3(0,1.5f,0), Time.deltaTime*100f);


        }

        public void RegenMap()
        {
            PerlinNoise.Seed = (int) System.DateTime.UtcNow.Ticks;
            GenerateTerrain();
        }

        /// <summary>
        /// Finds the distance to the nearest road cell centre. A car more than 100 units from every
        /// road centre and slower than 10 triggers a new map with a fresh seed. With no road cells
        /// the distance stays MaxValue, so any slow car regenerates.
        /// </summary>
        public void CheckCarPosition(Vector3 carPos, float speed)
        {
            float leastDist = float.MaxValue;
            for (int i = 0; i < Length; i++)
            {
                for (int j = 0; j < Width; j++)
                {
                    if (_meshData.Road[j, i] == null)
                    {
                        continue;
                    }
                    float dist = Vector3.Distance(_meshData.Road[j, i].CenterPosition, carPos);
                    if (dist < leastDist)
                    {
                        leastDist = dist;
                    }
                    
                }
            }

            if (leastDist > 100 && speed < 10)
            {
                RegenMap();
            }
            
        }

        private void CheckCameraPosition()
        {
            
        }
        
        
        
        private void SpawnVehicles()
        {
            if (_vehicles.Count == 0)
            {
                return;
            }

            for (int i = 0; i < _vehicles.Count; i++)
            {
                _vehicles[i].Obj =  AiControllers.Instance.GetCar(_vehicles[i].Position, _vehicles[i].AiPoints, i);
            }

            // All cars share one waypoint set, built from the first vehicle's points. That vehicle
            // was rolled earliest, so it collected the most centres.
            WaypointNode[] nodes = AiControllers.Instance.CreateWaypoints(_vehicles[0].AiPoints);
            for (int i = 0; i < _vehicles.Count; i++)
            {
                AIWaypointFollower follower = _vehicles[i].Obj.GetComponent<AIWaypointFollower>();
                follower.waypoints = nodes;
            }
        }

        private void FindCameraPosition(PolyData data)
        {
            // Row 7 sets the player's start. Road cell heights in that row are averaged, and x is
            // centred between the first and last road column. Road in columns 10..14 at spacing 2
            // gives x = 20 + 4 = 24.
            int start = -1;
            int end = 0;
            float height = 0;
            int count = 0;
            int heightChecker = 7;
            for (int x = 0; x < Width; x++)
            {
                if (data.Road[x, heightChecker] == null) continue;
                height += data.Road[x, heightChecker].Height;
                if (start == -1)
                {
                    start = x;
                }
                end = x;
                count++;
            } 
            height /= count;
            // The player goes 4 above the average height, with z = 3 * HorizontalSpacing + 2,
            // facing +z. The camera sits 5 up and 5 behind.
            Vector3 playerPos = new Vector3(start * PerlinNoise.HorizontalSpacing + ((end - start) / 2f * PerlinNoise.HorizontalSpacing), height + 4f, 3 * PerlinNoise.HorizontalSpacing + 2);
            Player.transform.position = playerPos;
            Player.transform.eulerAngles = new Vector3(0, 0, 0);
            Camera.transform.position = playerPos + new Vector3(0f, 5f, -5f);
        }
    }
}
