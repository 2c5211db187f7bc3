<%@ Control Language="C#" %>
<wx:EditBox id="ebSchemeKey" Binding="DelinquencyScheme.Code"/>
<wx:EditBox id="ebEntryMilestoneFormula" Binding="DelinquencyScheme.EntryMilestoneFormula.HandlerDisplayName"/>
<wx:EditBox id="ebDisplayOrder" Binding="DelinquencyScheme.DisplayOrder"/>
<wx:HTMLComments id="cmtSchemeComments" Binding="DelinquencyScheme.Comments"/>
