<%@ Control Language="C#" %>
<wx:EditBox id="ebDurationValue" Binding="DelinquencyMilestone.Duration"/>
