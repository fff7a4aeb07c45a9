/*
 * Gathers the device's operating system, processor, memory and graphics card details once when the
 * component starts, and sends them as a single multi-line text to the injected logger under the
 * "System Info" tag.
 */
using UnityEngine;
using Zenject;

public class SystemInformations : MonoBehaviour
{
    // systém testing information
    [Inject] private readonly Logger _logger;

    void Start ()
    {
        CollectInformations();
    }

    private void CollectInformations()
    {
        // The text is built as four appended pieces; the graphics line is split over two appends,
        // so it stays on one line with no newline between them.
        string systemInformations = "";
        systemInformations += $"Operating system: {SystemInfo.operatingSystem}, {SystemInfo.operatingSystemFamily}\n";
        systemInformations += $"Processor: {SystemInfo.processorType}, {SystemInfo.processorFrequency}Hz, System memory size {SystemInfo.systemMemorySize}MB\n";
        systemInformations += $"Graphics card: {SystemInfo.graphicsDeviceName}, ID {SystemInfo.graphicsDeviceID}, {SystemInfo.graphicsDeviceType}, ";
        systemInformations += $"{SystemInfo.graphicsDeviceVersion}v, {SystemInfo.graphicsMemorySize}MB, shader level: {SystemInfo.graphicsShaderLevel}";

        _logger.Log(LogType.Log, "System Info", this, "System informations", systemInformations);
    }
}
