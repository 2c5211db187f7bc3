<%@ Control Language="C#" %>
<wx:EditBox id="ebDurationFormula" Binding="DelinquencyMilestone.DurationFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
