/*
 * Keeps the particle and mesh renderers under this object drawn just in front of or just behind an
 * NGUI widget by copying the render queue of the widget's draw call, shifted by m_layerNum, onto
 * their materials. RefreahLayer caches the renderers once, and then OnTarget runs every frame
 * while playing but writes to materials only when the computed queue changes. Show(false) fades
 * every child renderer by zeroing its "_TintColor" and remembers the old colours, and Show(true)
 * puts those colours back by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXRenderQueue : MonoBehaviour {
    public enum RenderOrder {
        FRONT,
        BACK
    }
    public enum RenderType {
        PARTICLES = 1,
        MESHES = 2,
        MESHES_AND_PARTICLES = 3
    }

    public UIWidget m_target;
    public RenderOrder m_order;
    /// <summary>
    /// A flags value tested bitwise in OnTarget: MESHES_AND_PARTICLES is 1 | 2, so both the
    /// particle branch and the mesh branch run for it.
    /// </summary>
    public RenderType m_type = RenderType.PARTICLES;
    /// <summary>
    /// The queue value last written to the materials. Setting it to 0 forces the next OnTarget to
    /// write again, because a computed queue is compared against it.
    /// </summary>
    private int _lastQueue;

    public int m_layerNum = 1;

    private List<ParticleSystem> ps = new List<ParticleSystem>();
    private List<MeshFilter> meshes = new List<MeshFilter>();
    private List<SkinnedMeshRenderer> skinnedMeshs = new List<SkinnedMeshRenderer>();

    /// <summary>
    /// Holds one entry per child Renderer, in GetComponentsInChildren order, with Color.clear for
    /// renderers that have no "_TintColor". Show(true) restores by that index.
    /// </summary>
    private List<Color> materialColors = new List<Color>();

    /// <summary>
    /// set the rendererQueue with the specified widget
    /// </summary>
    public UIWidget Target {
        get {
            return m_target;
        }
        set {
            // Restores any hidden tint and resets _lastQueue before applying, so the new widget's
            // queue is written even when its value matches the old one.
            m_target = value;
            Show( true );
            _lastQueue = 0;
            OnTarget();
        }
    }

    public void Show( bool isShow ) {
        // Hiding records each renderer's current tint before zeroing it, and includes inactive
        // children, so a later Show(true) can restore them.
        if ( isShow == false ) {
            Renderer[] clrs = gameObject.GetComponentsInChildren<Renderer>( true );
            for ( int i = 0; i < clrs.Length; ++i ) {
                if ( clrs[i].material.HasProperty( "_TintColor" ) )
                {
                    materialColors.Add( clrs[i].material.GetColor( "_TintColor" ) );
                    clrs[i].sharedMaterial.SetColor( "_TintColor", Color.clear );
                }
                else
                {
                    materialColors.Add( Color.clear );
                }
            }
        }
        else {
			// An empty list means nothing is hidden, so the restore is skipped. The list is
			// cleared afterwards so a later Show(false) starts recording again from index 0.
			if ( materialColors.Count > 0 ) {
				Renderer[] clrs = gameObject.GetComponentsInChildren<Renderer>( true );
				for ( int i = 0; i < clrs.Length; ++i )
				{
					if ( clrs[i].material.HasProperty( "_TintColor" ) )
					{
						clrs[i].material.SetColor( "_TintColor", materialColors[i] );
					}
				}
				materialColors.Clear();
			}
        }
    }

    #region Layer
    /// <summary>
    /// Rebuilds the three renderer caches that OnTarget walks. Renderers added under this object
    /// later are ignored until this is called again.
    /// </summary>
    public void RefreahLayer() {
        ps.Clear();
        meshes.Clear();
        skinnedMeshs.Clear();

        ParticleSystem[] parentPs = GetComponentsInChildren<ParticleSystem>();
        ParticleSystem pPs = GetComponent<ParticleSystem>();
        if ( pPs != null ) {
            ps.Add( pPs );
        }
        if ( parentPs != null ) {
            foreach ( ParticleSystem item in parentPs ) {
                ps.Add( item );
            }
        }

        MeshFilter[] parentMeshs = GetComponentsInChildren<MeshFilter>();
        MeshFilter pMesh = GetComponent<MeshFilter>();
        if ( pMesh != null ) {
            meshes.Add( pMesh );
        }
        if ( parentMeshs != null ) {
            foreach ( MeshFilter item in parentMeshs ) {
                meshes.Add( item );
            }
        }

        SkinnedMeshRenderer[] parenSkins = GetComponentsInChildren<SkinnedMeshRenderer>();
        SkinnedMeshRenderer pSkin = GetComponent<SkinnedMeshRenderer>();
        if ( pSkin != null ) {
            skinnedMeshs.Add( pSkin );
        }
        if ( parenSkins != null ) {
            foreach ( SkinnedMeshRenderer item in parenSkins ) {
                skinnedMeshs.Add( item );
            }
        }
    }
    #endregion
    /// <summary>
    /// The caches must be filled before the queue is applied, because OnTarget iterates only the
    /// cached lists.
    /// </summary>
    void Start() {
        RefreahLayer();
        RefreshRenderQueue();
        OnTarget();
    }

    void OnEnable() {
        // Re-enabling resets the cached queue, so the materials get the queue written again even
        // if the widget's draw call queue is unchanged.
        RefreshRenderQueue();
        OnTarget();
    }

    public void RefreshRenderQueue() {
        _lastQueue = 0;
    }

    void OnTarget() {
        // Nothing is applied until the widget has a draw call, and Update keeps retrying each
        // frame until one exists.
        if ( m_target == null || m_target.drawCall == null )
            return;

        int queue = m_target.drawCall.renderQueue;

        // Example: a draw call queue of 3000 with m_layerNum 1 gives 3001 for FRONT and 2999 for
        // BACK.
        queue += m_order == RenderOrder.FRONT ? m_layerNum : -m_layerNum;
        // Materials are touched only when the computed queue differs from the last one written, so
        // the per-frame call in Update costs little while the widget's queue is stable.
        if ( _lastQueue != queue ) {
            _lastQueue = queue;

            if ( ( m_type & RenderType.PARTICLES ) != 0 ) {
                foreach ( ParticleSystem p in ps ) {
                    if ( p == null ) {
                        continue;
                    }
                    Renderer render = p.GetComponent<Renderer>();
                    render.material.renderQueue = _lastQueue;
                }
            }

            // Skinned meshes are included under the MESHES flag along with MeshFilter renderers.
            if ( ( m_type & RenderType.MESHES ) != 0 ) {
                for ( int i = 0; i < meshes.Count; ++i ) {

                    MeshFilter p = meshes[i];
                    if ( p == null ) {
                        continue;
                    }
                    Renderer render = p.GetComponent<Renderer>();
                    render.material.renderQueue = _lastQueue;
                }

                for ( int i = 0; i < skinnedMeshs.Count; ++i ) {

                    SkinnedMeshRenderer p = skinnedMeshs[i];
                    if ( p == null ) {
                        continue;
                    }
                    Renderer render = p.GetComponent<Renderer>();
                    render.material.renderQueue = _lastQueue;
                }
            }
        }
    }

    void Update() {
        if ( ( Application.isPlaying == true ) ) {
            OnTarget();
        }
    }
}
