/*
 * Serialises one ISIR search result item as "key=value" lines into a StringBuilder. Each key is
 * built from a prefix supplied by the caller, the item index and the field name.
 */
using System.Text;

using WelreNex.Gov.Isir;

namespace WelreNex.Government.Sender.Isir
{
  public static class IsirExtensions
  {
    public static StringBuilder AddIsirData(this StringBuilder content, IsirFindResponseItem data, string prefix, int index)
    {
      // With prefix "P." and index 2, the keys look like "P.IsirData.2.Ico". The caller chooses
      // the indexes, so passing the same index twice yields repeated keys.
      string itemName = prefix + "IsirData." + index;
      // A null field comes out as an empty value after '=', and non-string fields use their
      // ToString form. The same builder is returned so that calls can be chained.
      content.AppendLine(itemName + ".Ico="+ data.Ico)
        .AppendLine(itemName + ".Rc="+ data.Rc)
        .AppendLine($"{itemName}.CisloSenatu={data.CisloSenatu}")
        .AppendLine(itemName + ".DuhVec="+ data.DruhVec)
        .AppendLine($"{itemName}.BcVec={data.BcVec}")
        .AppendLine($"{itemName}.Rocnik={data.Rocnik}")
        .AppendLine(itemName + ".OrganizationName="+ data.OrganizationName)
        .AppendLine($"{itemName}.DateOfBirth={data.DateOfBirth}")
        .AppendLine($"{itemName}.IsDateOfBirthSpecified={data.IsDateOfBirthSpecified}")
        .AppendLine(itemName + ".TitleBefore="+ data.TitleBefore)
        .AppendLine(itemName + ".TitleAfter="+ data.TitleAfter)
        .AppendLine(itemName + ".FirstName="+ data.FirstName)
        .AppendLine(itemName + ".SureName="+ data.SureName)
        .AppendLine(itemName + ".AddressType="+ data.AddressType)
        .AppendLine(itemName + ".City="+ data.City)
        .AppendLine(itemName + ".Street="+ data.Street)
        .AppendLine(itemName + ".StreetNumber="+ data.StreetNumber)
        .AppendLine(itemName + ".Region="+ data.Region)
        .AppendLine(itemName + ".Country="+ data.Country)
        .AppendLine(itemName + ".ZipCode="+ data.ZipCode)
        .AppendLine(itemName + ".DruhStavuKonkursu="+ data.DruhStavuKonkursu)
        .AppendLine(itemName + ".Url="+ data.Url)
        .AppendLine($"{itemName}.IsDalsiUcastnikRizeni={data.IsDalsiUcastnikRizeni}")
        .AppendLine($"{itemName}.IsDalsiUcastnikRizeniSpecified={data.IsDalsiUcastnikRizeniSpecified}");

      return content;
    }
  }
}
