/*
 * Loads the physical-exam photo for one exam code and combination item, and exposes it as a
 * bindable image. GetPictures looks up the file relations for the exam, takes the first one whose
 * ItemCode matches, fetches that file's bytes and decodes them into Picture. Setting Picture
 * raises a change notification, so bound views refresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.PEClient.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;

/// <summary>
/// 体格检查照片ViewModel
/// </summary>
public class PhysicalexaminationinspectionModel : BaseViewModel
{
    private readonly DOCFilesRelaClientServices _docFilesRelaClientServices;
    private readonly DOCFilesClientServices _docFilesClientServices;

    /// <summary>
    /// 体格检查照片
    /// </summary>
    /// <param name="docFilesRelaClientServices"></param>
    /// <param name="docFilesClientServices"></param>
    public PhysicalexaminationinspectionModel(DOCFilesRelaClientServices docFilesRelaClientServices, DOCFilesClientServices docFilesClientServices)
    {
        _docFilesRelaClientServices = docFilesRelaClientServices;
        _docFilesClientServices = docFilesClientServices;
    }
    public async Task GetPictures(string peCode, string combinationNumber)
    {
        try
        {
            byte[]? docfilesByte = null;
            // If no relation matches, FirstOrDefault returns null, the next line throws, and
            // control goes to the catch.
            var docFileId = (await _docFilesRelaClientServices.GetDOCFilesRelaDtos(peCode)).Where(q => q.ItemCode == combinationNumber).FirstOrDefault();
            var docFileDTO = await _docFilesClientServices.GetDOCFilesDto(docFileId.DOCFilesId);
            docfilesByte = docFileDTO.FileStream;
            MemoryStream ms1 = new MemoryStream(docfilesByte);

            BitmapImage bitmap = null;
            bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = new MemoryStream(docfilesByte);
            bitmap.EndInit();
            Picture = bitmap;
            GC.Collect();
        }
        catch (Exception)
        {
            // Clearing the image on any fetch or decode failure keeps an earlier photo from
            // staying on screen, and the user is told the image failed.
            Picture = null;
            "提示".FailNotificationWindow("图片错误");
        }
    }

    /// <summary>
    /// 体格检查照片
    /// </summary>
    public virtual ImageSource Picture
    {
        get => _picture;
        set
        {
            _picture = value;
            RaisePropertyChanged(nameof(Picture));
        }
    }

    private ImageSource _picture;
}
