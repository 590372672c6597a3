namespace MainApplication.WindowsCommon.Data
{
    // the amp models, by the device ID the engine reports
    public enum Model
    {
        THR = 0x240002,
        THRA = 0x240003,
        THRTM = 0x240004,
        Invalid
    }

    // the wireless transmitter models, by the model ID the amp reports for its transmitter
    public enum SELRIRIOModel
    {
        relayG10,
        relayG10II,
        YW10T
    }
}
