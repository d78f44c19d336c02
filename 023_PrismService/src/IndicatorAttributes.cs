namespace Prism.Service
{
    #region Indicator attributes

    public enum IndicatorAttributes
    {
        
        IndicatorType = 1,
        MinValue,
        MaxValue,
        Value,
        Multiplier,
        ShowThreshold,
        AutoThreshold,
        
        ThresholdStartWidth,
        ThresholdEndWidth,
        ThresholdItem,
        ThresholdStartValue,
        ThresholdEndValue,
        ThresholdStartColor,
        ThresholdEndColor,
        ThresholdItems,
        ThresholdsV4,
        
        ValueMaskDecimalPoints = 17,
        ValueMaskUseThousandSep,
        ValueMaskNegativePattern,

        // indicator appearance
        BackColor = 20,
        BorderColor,
        FontColor,
        Font,
        MultiplierColor,
        DefaultStyle,

        //Serialize the ThemeOriginColor in case the prism style changes
        ThemeOriginColor = 100,

        // XML represents the Prism specific format for a gauge - this should
        // eventually be deprecated
        PrismGaugeXML = 1000,

    }

    #endregion
}
