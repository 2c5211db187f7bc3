<%@ Page Language="C#" Inherits="Welririx.Billing.SetupDelinquencyFormulaPopup" %>
<wx:Grid id="CalcGrid" KeyColumn="intName" OnDelete="OnDeleteFormula">
  <wx:GridColumn id="dispName"/>
  <wx:GridColumn id="intName"/>
</wx:Grid>
<wx:NavigationBar id="PageNavBar">
  <wx:Button id="button1" Text="Select" OnClick="OnNavSelect"/>
  <wx:Button id="button2" Text="New" OnClick="OnAddFormula"/>
  <wx:Button id="button3" Text="Edit" OnClick="OnEditFormula" ArgumentGrid="CalcGrid"/>
</wx:NavigationBar>
