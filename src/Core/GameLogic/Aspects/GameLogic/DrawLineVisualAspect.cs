/*
 * Draws team-coloured strips between two world points or two transforms and returns an IDisposable
 * for each. Each strip is a LineDrawProccess. Its Create builds a double-sided mesh on a new
 * GameObject, picks the team material, fits the four vertices to the endpoints and spawns optional
 * particles, chaining every teardown action into one disposable. Update re-fits only strips bound
 * to two transforms. Disposed strips stay in the list until Release, which disposes them all and
 * clears it.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Visual;
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual.Particles;
using Shared.UnityHelpers;
using UnityEngine;

namespace Core.GameLogic.Aspects.GameLogic
{
    public class DrawLineVisualAspect : BaseAspect, ILineDrawVisualAspect
    {
        /// <summary>
        /// Конфиг полностью клиентский, собственно везде ниже, даже к линии нужен доступ только на клиенте.
        /// Микро хак который полезен для отладки.
        /// </summary>
        public DrawLineVisualAspectConfig Config =>  GetConfig<DrawLineVisualAspectConfig>();

        /// <summary>
        /// Holds every line made by this aspect, including ones a caller has already disposed.
        /// </summary>
        private List<LineDrawProccess> lines = new List<LineDrawProccess>();

        public DrawLineVisualAspect()
        {
        }

        /// <summary>
        /// The endpoints are world positions fixed at creation. Without an offset the strip rises
        /// LineHieght straight up, so (0,0,0) to (4,0,0) with LineHieght 0.5 spans y 0 to 0.5,
        /// unless the config uses HORIZONTAL_CENTER.
        /// </summary>
        public IDisposable DrawLineEffect(Vector3 from, Vector3 to, Vector3? offset = null)
        {
            var result = new LineDrawProccess(this)
            {
                PointFrom = from,
                PointTo = to,
                LineOffset = offset != null ? offset.Value : new Vector3(0, Config.LineHieght, 0)
            }.Create();

            lines.Add(result);
            return result;
        }

        /// <summary>
        /// fromOffset and toOffset are local to their transforms. With centered set, the strip is
        /// shifted back by half its offset so it straddles the endpoints.
        /// </summary>
        public IDisposable DrawLineEffect(Transform from, Transform to, Vector3? fromOffset = null, Vector3? toOffset = null, Vector3? offset = null, bool centered = false)
        {
            var result = new LineDrawProccess(this)
            {
                ObjectFrom = from,
                ObjectTo = to,
                PointFrom = fromOffset != null ? fromOffset.Value : Vector3.zero,
                PointTo = toOffset != null ? toOffset.Value : Vector3.zero,
                LineOffset = offset != null ? offset.Value : new Vector3(0, Config.LineHieght, 0),
                LineOffsetAtCenter = centered,
            }.Create();

            lines.Add(result);
            return result;
        }

        /// <summary>
        /// Disposing a line that a caller already disposed does nothing, so its teardown, including
        /// any death particle, runs only once.
        /// </summary>
        public override void Release()
        {
            lines.ForEach(l => l.Dispose());
            lines.Clear();
        }

        public void Update()
        {
            // Asks each line to refresh; LineDrawProccess.Update decides whether anything actually
            // changes.
            foreach (var line in lines)
            {
                line.Update();
            }
        }

        /// <summary>
        /// Owns one line's mesh, GameObject and particles; the object initializer sets its public
        /// fields before Create runs.
        /// </summary>
        private class LineDrawProccess : IDisposable
        {
            public Transform ObjectFrom;
            public Transform ObjectTo;

            public bool LineOffsetAtCenter;

            private readonly DrawLineVisualAspect aspect;

            /// <summary>
            /// Holds the teardown actions appended in Create and CreatePaticles, and is null once
            /// disposed.
            /// </summary>
            private IDisposable disposes;
            private Mesh mesh;
            private GameObject meshGameObject;

            private bool needRefresh;
            /// <summary>
            /// Texture width divided by height, left at 1 when there is no material or texture; it
            /// sets tiling along the length.
            /// </summary>
            private float textureAspect = 1;

            public LineDrawProccess(DrawLineVisualAspect aspect)
            {
                this.aspect = aspect;
            }

            public Vector3 PointFrom { get; set; } = Vector3.zero;
            public Vector3 PointTo { get; set; } = Vector3.zero;
            public Vector3 LineOffset { get; set; } = Vector3.up;

            private DrawLineVisualAspectConfig Config => aspect.Config;

            /// <summary>
            /// The Transform truth test also treats a destroyed Unity object as absent, and
            /// PointFrom is then used as a world position.
            /// </summary>
            public Vector3 PointFromResult => ObjectFrom ? ObjectFrom.TransformPoint(PointFrom) : PointFrom;
            public Vector3 PointToResult => ObjectTo ? ObjectTo.TransformPoint(PointTo) : PointTo;

            public LineDrawProccess Create()
            {
                // A second Create call logs an error and returns the same instance unchanged.
                if (mesh != null)
                {
                    Debug.LogError("DrawLineVisualAspect: Объект уже создан!");
                    return this;
                }

                // RefreshMesh overwrites this geometry, but only when the generated mesh has
                // exactly four vertices.
                var edge = new Primitives.Edge(Vector3.zero, Vector3.right, Vector3.up);

                meshGameObject = new GameObject("[line]");
                meshGameObject.AddComponent<MeshFilter>().mesh = mesh = Primitives.MeshGenerator.DrawDoubleSidedMesh(edge);

                // With no team material no MeshRenderer is added, so the strip is invisible even
                // though its mesh and particles are still set up.
                if (Config.MaterialByTeam.ByTeamHas())
                {
                    var material = Config.MaterialByTeam.ByTeamGet(aspect.Owner);
                    meshGameObject.AddComponent<MeshRenderer>().material = material;
                    if (material != null && material.mainTexture != null)
                    {
                        // Example: a 256x64 texture gives textureAspect 4.
                        textureAspect = (float) material.mainTexture.width / material.mainTexture.height;
                    }
                }
                else
                {
                    Debug.LogError("DrawLineVisualAspect has empty materials");
                }

                disposes = new SimpleDisposable(() => UnityEngine.Object.Destroy(meshGameObject));

                RefreshLineOffset();
                RefreshMesh();
                CreatePaticles();

                return this;
            }

            private void CreatePaticles()
            {
                if (Config.ParticleByTeam.ByTeamHas())
                {
                    // The looping particle sits at the midpoint, faces from start to end, and is
                    // not moved afterwards.
                    IParticleObject particle = Config.ParticleByTeam.ByTeamGet(aspect.Owner).SimpleCreateParticleObject((PointFromResult + PointToResult) / 2,    Quaternion.LookRotation(PointToResult - PointFromResult), aspect.Owner.UserId);

                    disposes = disposes.Append(new SimpleDisposable(() => 
                    {
                        particle.Destroy();
                    }));
                }

                if (Config.ParticleOnDeathByTeam.ByTeamHas())
                {
                    // The death particle is spawned only when the line is disposed, using the
                    // endpoints at that moment.
                    disposes = disposes.Append(new SimpleDisposable(() => 
                    {
                        Config.ParticleOnDeathByTeam.ByTeamGet(aspect.Owner).SimpleCreateParticleObject((PointFromResult + PointToResult) / 2,
                                                                                          Quaternion.LookRotation(PointToResult - PointFromResult), aspect.Owner.UserId);
                    }));
                }
            }

            private void RefreshLineOffset()
            {
                // This replaces any given offset with a horizontal one, LineHieght long and
                // perpendicular to the line, and forces centering. From (0,0,0) to (4,0,0) with
                // 0.5, dir is (-4,0,0) and the offset is (0,0,-0.5); a zero-length line gets a
                // zero offset.
                if (Config.WidthOffsetType == DrawLineVisualAspectConfig.OffsetType.HORIZONTAL_CENTER)
                {
                    var dir = PointFromResult - PointToResult;
                    LineOffset = Vector3.Cross(dir, Vector3.up).normalized * Config.LineHieght;
                    LineOffsetAtCenter = true;
                }
            }

            private void RefreshMesh()
            {
                if (mesh != null)
                {
                    // Meshes of any other vertex count keep their generated vertices.
                    if (mesh.vertexCount != 4)
                        return; // HACK for single unit select
                    
                    var start = PointFromResult;
                    var end = PointToResult;
                    if (LineOffsetAtCenter)
                    {
                        // Example: offset (0,0,-0.5) shifts both ends by (0,0,0.25), so the strip
                        // spans z 0.25 to -0.25 around the endpoints.
                        start -= LineOffset / 2;
                        end -= LineOffset / 2;
                    }

                    // mesh.vertices returns a copy, so the edited array is written back; start,
                    // start+offset, end+offset, end form the quad.
                    var vertices = mesh.vertices;
                    vertices[0] = start;
                    vertices[1] = start + LineOffset;
                    vertices[2] = end + LineOffset;
                    vertices[3] = end;
                    mesh.vertices = vertices;

                    if (Config.MappingType == DrawLineVisualAspectConfig.TextureType.TILE_LENGTH)
                    {
                        var length = (start - end).magnitude;
                        // Example: length 4, textureAspect 4, LineHieght 0.5 gives tilling 2, and
                        // the U of the two end vertices makes the texture repeat twice.
                        var tilling = length / (textureAspect * Config.LineHieght);
                        var uv = mesh.uv;
                        uv[2].x = tilling;
                        uv[3].x = tilling;
                        mesh.uv = uv;
                    }
                    
                    // Bounds are recalculated so visibility culling uses the moved vertices.
                    mesh.RecalculateBounds();
                }

                needRefresh = false;
            }

            public void Update()
            {
                // && binds tighter than ||, so lines between two transforms refresh on every call,
                // while point-only lines are not refreshed after Create unless needRefresh is set.
                if (needRefresh || ObjectFrom != null && ObjectTo != null)
                {
                    RefreshLineOffset();
                    RefreshMesh();
                }
            }

            public void Dispose()
            {
                // Nulling the chain after disposing makes any repeated Dispose call a no-op.
                if (disposes != null)
                {
                    disposes.Dispose();
                    disposes = null;
                }
            }
        }
    }
}
