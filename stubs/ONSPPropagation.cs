// Stand-in for the Oculus spatializer's native propagation interface: it keeps the quality it is given.
public static class ONSPPropagation
{
    public static class Interface
    {
        public static float Quality { get; private set; }
        public static void SetPropagationQuality(float quality) => Quality = quality;
    }
}
