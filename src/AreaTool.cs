/*
 * Measures how much of render_texture a compute shader counts, as a ratio of counted pixels to all
 * pixels. Start makes a private copy of the shader and binds the texture and a one-element buffer
 * to its kernels. It then takes a first reading. Each GetFillPercent call runs CSInit and then
 * CSMain, reads the count back and stores the ratio in ReturnedPercent.
 */
using UnityEngine;
 
public class AreaTool : MonoBehaviour {
 
    public ComputeShader compute_shader;
    public Texture2D render_texture;
    private uint[] data;
    [SerializeField] private float ReturnedPercent = 100;
 
    protected ComputeBuffer compute_buffer;
    
    private int handle_init;
    private int handle_main;
 
    void Awake()
    {
        // One element with a 4-byte stride holds the single uint count.
        compute_buffer = new ComputeBuffer (1, 4);
        data = new uint[1];
    }
 
    private void Start()
    {
        // A copy keeps these bindings from changing the shared shader asset.
        compute_shader = Instantiate(compute_shader);
 
        handle_init = compute_shader.FindKernel("CSInit");
        handle_main = compute_shader.FindKernel("CSMain");
 
        compute_shader.SetTexture(handle_main, "image", render_texture);
        compute_shader.SetBuffer(handle_main, "compute_buffer", compute_buffer);
        compute_shader.SetBuffer(handle_init, "compute_buffer", compute_buffer);
        compute_shader.SetInt("countMask", 0);
        // mask is empty
        compute_shader.SetTexture(handle_main, "imageMask", new Texture2D(1,1));
        GetFillPercent();
    }
 
    void OnDestroy()
    {
        if (compute_buffer != null) {
            compute_buffer.Release ();
            compute_buffer = null;
        }
    }
 
    public void GetFillPercent()
    {
        // After OnDestroy has released the buffer, calls do nothing.
        if (compute_buffer == null)
        {
            return;
        }
 
        compute_shader.Dispatch(handle_init, 64, 1, 1);
        // Group counts are width and height divided by 8 and rounded down; a 1000-pixel width
        // gives 125 groups.
        compute_shader.Dispatch(handle_main, render_texture.width / 8, render_texture.height / 8, 1);
        // GetData waits for the GPU work to finish before copying.
        compute_buffer.GetData (data);
 
        uint count = data[0];

        // The result is a fraction: 2500 counted on a 100x100 texture gives 0.25.
        ReturnedPercent = (float)count / (render_texture.width * render_texture.height);
    }
}
