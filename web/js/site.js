// Client functions that the code-behind calls by name after a postback.
function chkAll() {
    $(document).off('change.chk').on('change.chk', '.chkall', function () {
        $('.chk').prop('checked', this.checked);
        $('.chk').first().trigger('change');
    }).on('change.chk', '.chk', function () {
        $('#hf_ids').val($('.chk:checked').map(function () { return this.value; }).get().join(','));
    });
}
function reRender() {
    if (window.layui && layui.form) layui.form.render();
}
function renderTag() {
    $('[data-color]').each(function () { $(this).css('background-color', $(this).data('color')); });
}
function fixPop() {
    $(document).off('click.pop').on('click.pop', 'a.pop', function (e) {
        e.preventDefault();
        layer.open({ type: 2, title: $(this).attr('title') || $(this).text(), area: ['90%', '90%'], content: this.href });
    });
}
function reProc() {
    $('.proc').each(function () { $(this).css('width', (parseFloat($(this).data('value')) || 0) + '%'); });
}
function ResetImg(src, big) {
    $('#img_avtor').attr('src', src).attr('data-big', big);
    $('[id$=image_small]').val(src);
    $('[id$=image_big]').val(big);
}
if (window.layui) layui.use(['layer', 'form', 'element'], function () { window.layer = layui.layer; });
$(function () { chkAll(); fixPop(); renderTag(); reProc(); });
