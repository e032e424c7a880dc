/*
 * Plain holder for one save file's names, save date, game time and ID.
 */
using UnityEngine;

public class FileItem
{
    public string fileFullName;
    public string fileName;
    public string fileSaveDate;
    public int fileGameTime;
    public string fileID;

}
